/*
 * Language selection screen. A press records the chosen language, labels the download text with it
 * and turns off the chosen colliders. Starting a download swaps the language modal for the
 * download modal. A finished load goes to the title scene. Back cancels an active download and
 * returns to the language modal, or, from the language modal, leaves for the previous scene.
 */
using UnityEngine;

public class LanguageSelectSceneController : LocaleDownloaderSceneController
{
	public UIPopupPanel downloadModal;
	public UIPopupPanel languageModal;
	public Collider[] disableColliders;
	
	public override void Start()
	{
		base.Start();
		
		allowBackpress = true;
	}
	
	public void OnButtonPressed(string language)
	{
		// The key is built from the language code, for example "fr" gives "language_fr". It takes
		// effect when OnDownloadStarted refreshes the text.
		downloadText.replaceKeys[0] = "language_"+language;
		switchToLanguage = language;
		
		foreach(Collider col in disableColliders)
		{
			col.enabled = false;
		}
	}
	
	public override void OnLocaleLoaded(string language)
	{
		base.OnLocaleLoaded(language);
		SceneManager.LoadSceneSkipLocaleLoad("TitleScene"); 
	}

	public override void OnDownloadStarted(string locale)
	{
		base.OnDownloadStarted(locale);
		
		downloadModal.Show(true);
		languageModal.Hide(true);
	}
	
	public override void OnDownloadCancelled()
	{
		base.OnDownloadCancelled();
		foreach(Collider col in disableColliders)
		{
			col.enabled = true;
		}
	}
	
	public override void OnBackButtonPressed()
	{
		if (!this.allowBackpress) 
		{
			return;
		}
		
		// The download modal is checked first, so back cancels a download before it can leave the
		// screen.
		if (downloadModal.isActive) 
		{
			Debug.Log ("Back Pressed");
			OnDownloadCancelled ();
			// Sets the shared cancel flag after the local cancel has restored the colliders and
			// the chosen language.
			LocalisationManager.cancelRequested = true;
			this.downloadModal.Hide (true);
			this.languageModal.Show (true);
		}
		else if(languageModal.isActive)
		{
			this.touchController.enabled = false;
			// An empty previous scene counts as the title scene. The title scene is loaded without
			// reloading the locale, and any other scene goes through the base back handling.
			string prevScene = string.IsNullOrEmpty (SceneManager.PreviousScene) ? "TitleScene" : SceneManager.PreviousScene;
			if(prevScene.Equals("TitleScene"))
			{
				SceneManager.LoadSceneSkipLocaleLoad(prevScene);
			}
			else
			{
				base.OnBackButtonPressed ();
			}
		}
	}
}
