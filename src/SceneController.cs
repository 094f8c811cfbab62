/*
 * Base behaviour for a scene's controller. Awake frees unused assets, keeps the screen on, and
 * applies the loaded locale assets to this GameObject when an AudioManager is present. It also
 * disables touch input until Start enables it. Pausing sets Time.timeScale to 0 and pauses menu
 * music, and app background and focus events pause and resume, except that a pause the user chose
 * survives the trip. Escape runs OnBackButtonPressed, which returns to the previous scene when
 * allowed.
 */
using UnityEngine;

public class SceneController : MonoBehaviour 
{	
	protected bool _isPaused = false;
	protected TouchController touchController;
	protected bool allowBackpress = false;

	/// <summary>
	/// Set to false when the app goes to the background while already paused, and back to true by
	/// Unpause, so the next foreground cycle resumes again.
	/// </summary>
	protected bool unpauseOnAppEnterForeground = true;

	public bool InteractionEnabled
	{
		get
		{
			return ((touchController != null) && touchController.enabled);
		}

		set
		{
			if (touchController != null)
			{
				touchController.enabled = value;
			}
		}
	}

	public bool IsPaused
	{
		get
		{
			return _isPaused;
		}
	}

	
	public virtual void Awake()
	{
		Resources.UnloadUnusedAssets ();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		AudioManager am = UnityEngine.Object.FindObjectOfType<AudioManager>();

		if(am != null)
		{
			Debug.Log(am.name);			
			LocalisationManager.ApplyAssetsToScene(gameObject);
		}

		touchController = (TouchController)UnityEngine.Object.FindObjectOfType(typeof(TouchController));

		if( touchController != null)
		{
			touchController.enabled = false;
		}

		SetUnityAutorotateSetting();
	}
	
	public virtual void Start()
	{
		if (touchController != null)
		{
			touchController.enabled = true;
		}
	}

	public virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnBackButtonPressed();
		}
	}

	public virtual void Pause()
	{	
		if (!_isPaused)
		{
			Time.timeScale = 0f;
			_isPaused = true;

			PersistentMenuMusic.PauseMusic();
		}
	}

	public virtual void Unpause()
	{	
		if (_isPaused)
		{
			Time.timeScale = 1f;
			_isPaused = false;
			unpauseOnAppEnterForeground = true;

			PersistentMenuMusic.UnPauseMusic();
		}
	}
	
	public virtual void OnLevelWasLoaded(int level)
	{
	}
	
	public virtual void OnApplicationPause(bool paused)
	{

		if(paused)
		{
			if (_isPaused)
			{
				// Stops auto un-pausing on resume if the user pressed the pause button
				unpauseOnAppEnterForeground = false;
			}

			PersistentMenuMusic.PauseMusic();
			Pause();
		}
		else if (unpauseOnAppEnterForeground)
		{
			Unpause();
			PersistentMenuMusic.UnPauseMusic();

		}
	}
	

	
	public virtual void OnApplicationFocus(bool hasFocus)
	{
		if(!hasFocus)
		{
			Pause();			
		}
		else
		{
			SetUnityAutorotateSetting();
			if (unpauseOnAppEnterForeground)
			{
				Unpause();
			}
		}
	}
	
	public virtual void OnBackButtonPressed()
	{
		if (!allowBackpress)
		{
			return;
		}
		
		// Disabled touch input also blocks back presses. The next lines disable it, so a second
		// press while a load is under way does nothing.
		if(touchController != null && !touchController.enabled)
		{
			return;
		}

		if (touchController != null)
		{
			touchController.enabled = false;
		}
		
		// With no previous scene the title is used, and the title is always loaded without a
		// locale bundle.
		string loadLevel = string.IsNullOrEmpty(SceneManager.PreviousScene) ? "TitleScene" : SceneManager.PreviousScene;
		
		if (loadLevel.Equals("TitleScene"))
		{
			SceneManager.LoadSceneSkipLocaleLoad(loadLevel, true);
		}
		else
		{
			SceneManager.LoadSceneWithLocale(loadLevel);
		}
	}

	public void SetUnityAutorotateSetting()
	{	
		bool autoRotationDesired = NativeBridge.GetAutorotateSetting();

		Screen.autorotateToLandscapeLeft = autoRotationDesired;
		Screen.autorotateToLandscapeRight = autoRotationDesired;
	}
}
