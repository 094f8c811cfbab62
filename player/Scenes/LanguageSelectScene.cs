// LanguageSelectScene: the language list (one LanguageSelectButton per supported code) and the download modal
// (download text, progress bar, error image), both UIPopupPanels under the controller.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	public static void LanguageSelectScene()
	{
		MainCamera();
		Touch();
		Audio();
		GameObject controller = Obj("LanguageSelectSceneController");

		// Both modals come from Panel, so each sits at local z 1 under the controller with the
		// same full-size collider.
		GameObject list = Panel("LanguageModal", controller);
		// The codes are the dictionary's values in its enumeration order, and that order sets each
		// button's grid cell and its index in buttons.
		string[] codes = LocalisationManager.supportedLanguageCodes.Values.ToArray();
		Collider[] buttons = new Collider[codes.Length];
		for (int i = 0; i < codes.Length; i++)
		{
			// Four buttons per row, 4 apart, with rows 3 apart going down. For example, index 5
			// gives column 1 and row 1, so x = -6 + 4 = -2 and y = 1.5 - 3 = -1.5.
			GameObject button = Obj("Language_" + codes[i], list, -6f + 4f * (i % 4), 1.5f - 3f * (i / 4), -0.1f);
			// Each collider keeps the same index as its code and goes to the controller as
			// disableColliders.
			buttons[i] = Add<BoxCollider>(button, "size", new Vector3(3.5f, 2f, 0.1f));
			Add<TextMesh>(button);
			Add<TextMeshHelper>(button, "stringId", "language_" + codes[i]);
			Add<LanguageSelectButton>(button, "buttonLanguage", codes[i]);
		}
		Add<UIPopupPanel>(list);

		GameObject download = Panel("DownloadModal", controller);
		GameObject text = Obj("DownloadText", download, 0f, 1.5f, -0.1f);
		Add<TextMesh>(text);
		ReplaceTextMesh downloadText = Add<ReplaceTextMesh>(text, "stringId", "language_download_text", "replaceKeys", new[] { "" });
		GameObject bar = Obj("ProgressBar", download, 0f, -1f, -0.1f);
		GameObject fill = Obj("ProgressFill", bar);
		fill.transform.localScale = new Vector3(8f, 0.5f, 1f);
		Add<SpriteRenderer>(fill, "sprite", Resources.Load<Sprite>("LanguageSelect/progress_fill"));
		LanguageDownloadBar progressBar = Add<LanguageDownloadBar>(bar, "progressFillObject", fill);
		// The error image starts inactive at the bar's own local position, so the two share one
		// spot.
		GameObject error = Inactive(Obj("ErrorImage", download, 0f, -1f, -0.1f));
		Add<SpriteRenderer>(error, "sprite", Resources.Load<Sprite>("LanguageSelect/no_connection"));
		// Only the download modal hides on awake and deactivates on hide; the language list keeps
		// UIPopupPanel's defaults.
		Add<UIPopupPanel>(download, "hideOnAwake", true, "deactivateOnHide", true);

		// This is added last because both GetComponent calls here must find the UIPopupPanels
		// added above.
		Add<LanguageSelectSceneController>(controller, "downloadModal", download.GetComponent<UIPopupPanel>(), "languageModal", list.GetComponent<UIPopupPanel>(),
			"disableColliders", buttons, "progressBar", progressBar, "downloadText", downloadText, "errorImage", error);
	}

	// A full-screen modal panel; UIPopupPanel reads its Collider's height to move it off screen.
	static GameObject Panel(string name, GameObject parent)
	{
		GameObject panel = Obj(name, parent, 0f, 0f, 1f);
		Add<BoxCollider>(panel, "size", new Vector3(19.2f, 10.8f, 0.1f));
		return panel;
	}
}
