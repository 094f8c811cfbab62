/*
 * Gates app start on permissions. If they are granted, it sets the 2x sprite platform and 60 fps,
 * starts the analytics and tracking plugins and loads the title scene. If they are refused, it
 * closes the application.
 */
using UnityEngine;

public class SplashSceneController : SceneController
{
    public override void Awake()
    {
        base.Awake();
        NativeBridge.CheckApplicationPermissions(PermissionCallback);
    }

    public void PermissionCallback(bool granted)
    {
        if (granted)
        {
            tk2dSystem.CurrentPlatform = "2x";
            Application.targetFrameRate = 60;
            Debug.Log("tk2d platform = " + tk2dSystem.CurrentPlatform);
            InitialisePlugins();
            // Plugins are initialised before the title scene loads.
            GoToTitleScene();
        }
        else
        {
            NativeBridge.CloseApplication();
        }
    }

    public void GoToTitleScene()
    {
        SceneManager.LoadSceneSkipLocaleLoad("TitleScene", true);
    }

    private void InitialisePlugins()
    {
        Debug.Log("Initialising Upsight.");
        Upsight.init();
        Upsight.recordMilestoneEvent("app_start", null);
        Upsight.prepareBillboard("app_start");

        Debug.Log("Initialising MAT.");
        MATHelper.InititaliseTracking();
    }
}
