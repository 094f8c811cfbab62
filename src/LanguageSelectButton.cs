/*
 * A language choice button. If the device has enough free memory, a press tells the scene
 * controller and starts loading that locale for the profile select scene. Callbacks report a
 * finished load, a started download or a failure, and the download modal is shown. Otherwise a
 * low-disk-space alert is shown.
 */
using UnityEngine;

public class LanguageSelectButton : UIBaseButton
{
	public string buttonLanguage;
	
	private LanguageSelectSceneController sceneController;
	
	public override void Awake()
	{
		base.Awake();
		sceneController = FindObjectOfType<LanguageSelectSceneController>();
	}
	
	public bool IsCurrent
	{
		get
		{
			// True only when this button has a language set and it equals the controller's chosen
			// language.
			return (!string.IsNullOrEmpty(buttonLanguage) && sceneController.switchToLanguage.Equals(buttonLanguage));			
		}
	}
	
	public override void ExecuteButtonAction()
	{
		if(NativeBridge.CheckDeviceHasFreeMemory(10232654)) 
		{
			sceneController.OnButtonPressed(buttonLanguage);
			StartCoroutine(LocalisationManager.LoadCurrentLocale("ProfileSelectScene", ()=>
			                                                     {
				sceneController.OnLocaleLoaded(buttonLanguage);
			}, 
			                                                     ()=>
			                                                     {
				sceneController.OnDownloadStarted(buttonLanguage);
			}, 
			                                                     ()=>
			                                                     {
				sceneController.OnDownloadFailed();
			}, buttonLanguage, true));
			sceneController.downloadModal.gameObject.SetActive(true);
			
		}
		else
		{
			NativeBridge.DisplayAlertDialogue(LocalisationManager.GetText("low_disk_space_title"), LocalisationManager.GetText("low_disk_space_text_record"), LocalisationManager.GetText("ok_text"));
		}
		
		// Runs in both branches, so the button completes whether or not loading began.
		ButtonActionComplete();
	}
}
