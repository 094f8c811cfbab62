/*
 * Base for scenes that download a locale. It tracks the language being switched to and drives a
 * progress bar while a download runs. On failure or no connection it shows an error image and
 * message. Start, failure, no connection and cancel all reset the chosen language to the current
 * locale. A loaded locale is applied by setting it as the override locale.
 */
using UnityEngine;

public class LocaleDownloaderSceneController : SceneController
{
	public LoadingProgressBar progressBar;
	public string switchToLanguage;
	public ReplaceTextMesh downloadText;
	public GameObject errorImage;
	
	private bool localeDownloaded = false;
	private bool downloadInProgress = false;
	
	public override void Start()
	{
		base.Start ();
		switchToLanguage = LocalisationManager.CurrentLocale;
	}
	
	public void NoConnection()
	{
		switchToLanguage = LocalisationManager.CurrentLocale;
		progressBar.Reset();
		// Clearing this stops Update from moving the bar.
		downloadInProgress = false;
		NoConnectionDisplay ();
	}

	protected virtual void NoConnectionDisplay()
	{
		errorImage.SetActive(true);
		downloadText.SetText(LocalisationManager.GetText("no_connection_text"));
		progressBar.gameObject.SetActive(false);
	}

	public void OnDownloadFailed()
	{
		Debug.Log("Download FAILED!");
		switchToLanguage = LocalisationManager.CurrentLocale;
		progressBar.Reset();
		downloadInProgress = false;
		NoConnectionDisplay ();
	}
	
	public virtual void OnLocaleLoaded(string language)
	{
		Debug.Log("Locale loaded");
		localeDownloaded = true;
		LocalisationManager.OverrideLocale = language; 
	}
	
	public virtual void OnDownloadStarted(string locale)
	{
		localeDownloaded = false;
		
		Debug.Log("Locale download started");
		progressBar.gameObject.SetActive(true);
		progressBar.Reset();
		errorImage.SetActive(false);
		// Refreshing here picks up any replace keys a subclass set before the download started.
		downloadText.RefreshText();
		
		downloadInProgress = true;
	}
	
	public virtual void OnDownloadCancelled()
	{
		Debug.Log("Download Cancelled!");
		switchToLanguage = LocalisationManager.CurrentLocale;
		downloadInProgress = false;
	}
	
	public override void Update()
	{
		base.Update ();
		if(this.downloadInProgress && LocalisationManager.DownloadProgress != null)
		{
			// Converts the progress fraction to a truncated percent; for example 0.457 gives 45.
			this.progressBar.percent = (int)(LocalisationManager.DownloadProgress * 100);
		}
	}
}
