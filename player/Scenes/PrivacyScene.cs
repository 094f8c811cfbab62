// PrivacyScene: the privacy policy or licence page in a web view over the bounds collider, its title,
// a page updater per page the scene can show, and a close button.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	public static void PrivacyScene()
	{
		MainCamera();
		Touch();
		GameObject controller = Obj("PrivacySceneController");
		GameObject title = Obj("Title", controller, 0f, 4.6f);
		Add<TextMesh>(title, "fontSize", 48);
		Add<TextMeshHelper>(title);
		GameObject bounds = Obj("WebViewBounds", controller, 0f, -0.6f);
		Add<BoxCollider>(bounds, "size", new Vector3(17f, 8.4f, 1f));
		Add<PrivacySceneController>(controller, "title", title.GetComponent<TextMesh>(), "webViewBounds", bounds.GetComponent<BoxCollider>(), "webViewFactory", Add<WebViewFactory>(controller));
		// English uses eula.htm and pp.htm; every other supported locale its own <ll_CC>_EULA/_PP.html.
		GameObject updaters = Obj("PageUpdaters", controller);
		foreach (string page in new[] { "eula.htm", "pp.htm" }.Concat(LocalisationManager.supportedLanguageCodes.Values.Where(l => l != "en").SelectMany(l => new[] { l.Replace("-", "_") + "_EULA.html", l.Replace("-", "_") + "_PP.html" })))
		{
			Set(updaters.AddComponent<PageUpdater>(), "pageName", page, "pageUrl", "http://downloads.example/games/pages/" + page);
		}
		Add<UISendMessageOnClick>(Button("CloseButton", controller.transform, 8.6f, 4.6f, 1.2f, 1.2f), "receiver", controller, "message", "CloseWebView");
	}
}
