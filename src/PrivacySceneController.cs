/*
 * Shows the EULA or the privacy policy in a native web view. The static isEULA flag picks the
 * title and, with the current locale, the file name. The PageUpdater with that page name is asked
 * to update the page, and OnPageUpdated shows the persistent copy or first copies the bundled
 * streaming asset there. If the copy fails, a bundled error page is shown. The web view is fitted
 * to a collider's on-screen rectangle.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Linq;

public class PrivacySceneController : SceneController
{
	public static bool isEULA = false;
	public TextMesh title;
	public BoxCollider webViewBounds;
	public WebViewFactory webViewFactory;
	private string fileName;

	WebViewObject webViewObject;
	
	public void CloseWebView()
	{
		SceneManager.LoadSceneWithLocale(SceneManager.PreviousScene);
	}
	
	public override void Start()
	{
		base.Start();
		allowBackpress = true;

		TextMeshHelper text = title.GetComponent<TextMeshHelper>();
		text.stringId = isEULA ? "eula_title":"privacy_title";
		text.InitText();
		string locale = LocalisationManager.CurrentLocale;
		fileName = string.Empty;
		if(!locale.Equals("en") && !locale.Equals("en-GB"))
		{
			// Non-English locales use underscores, for example "pt-BR" gives "pt_BR_EULA.html" or
			// "pt_BR_PP.html". "en" and "en-GB" use the plain files.
			fileName = isEULA ? locale.Replace("-", "_") + "_EULA.html" : locale.Replace("-", "_") + "_PP.html";
		}
		else
		{
			fileName = isEULA ? "eula.htm" : "pp.htm";
		}
		// A PageUpdater whose pageName equals the file name must exist, since the result is used
		// without a null check.
		PageUpdater pageUpdater = FindObjectsOfType<PageUpdater> ().Where (pu => pu.pageName == this.fileName).FirstOrDefault ();
		pageUpdater.UpdatePage ();
	}
	
	public void OnPageUpdated(bool success)
	{
		if(success)
		{
			DisplayPage(success);
		}
		else
		{
			// The page wasn't updated, so the bundled copy is copied to persistent storage, and
			// DisplayPage gets the copy's success.
			StartCoroutine (CopyStreamingAssetToPersistent (Application.streamingAssetsPath + "/" + fileName, Application.persistentDataPath + "/" + fileName, DisplayPage));
		}
	}

	/// <summary>
	/// WWW is used because streaming assets may not be readable with File on some platforms. A
	/// missing source or any write error reports false.
	/// </summary>
	protected IEnumerator CopyStreamingAssetToPersistent(string sourcePath, string destPath, System.Action<bool> completeCallback)
	{
		WWW www = new WWW(sourcePath);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			www.Dispose();
			completeCallback(false);
			yield break;
		}
		
		try
		{
			File.WriteAllBytes(destPath, www.bytes);
			completeCallback(true);
		}
		catch(System.Exception)
		{
			completeCallback(false);
		}
		finally
		{
			www.Dispose();
		}
	}
	
	protected void DisplayPage(bool success)
	{
		if(success)
		{
			// Both success paths display the file from persistent storage.
			InitWebView ("file://" + Application.persistentDataPath + "/" + fileName);
		}
		else
		{
			InitWebView ("file:///android_asset/error.htm");
		}
	}
	
	protected void InitWebView(string pagePath)
	{
		if(webViewFactory != null)
		{
			webViewObject = webViewFactory.CreateWebViewObject ();
			if (webViewObject != null)
			{
				// Margins are distances from each screen edge to the collider's bounds: left is
				// the min corner's screen x, top is pixel height minus the max corner's y, right
				// is pixel width minus the max corner's x, and bottom is the min corner's y.
				webViewObject.SetMargins((int)Camera.main.WorldToScreenPoint (webViewBounds.bounds.min).x, 
				                         (int)(Camera.main.pixelHeight - Camera.main.WorldToScreenPoint (webViewBounds.bounds.max).y),
				                         (int)(Camera.main.pixelWidth - Camera.main.WorldToScreenPoint (webViewBounds.bounds.max).x),
				                         (int)Camera.main.WorldToScreenPoint (webViewBounds.bounds.min).y);
				webViewObject.SetVisibility(true);
				webViewObject.LoadURL (pagePath);
			}
		}
	}
}
