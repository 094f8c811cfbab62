/*
 * Static navigation state shared between scenes. Loads record the current and previous scene for
 * back navigation. LoadLevelWithLoadingScene leaves the target level, locale flag and bundle name
 * in static fields, exposed through read-only properties, while the loading scene is loaded. Both
 * locale-aware loads reset Time.timeScale to 1 and clear LocalisationManager.sceneLocaleObj, so
 * neither a paused time scale nor an old prefab carries over.
 */
using UnityEngine;
using System;

public static class SceneManager
{
	public static string _currentScene;
	public static string _previousScene;
	public static string _levelToLoad;
	public static bool _loadLocaleAssets;
	public static string _bundleReference; // Defaults to levelToLoad if not specified..

	public static string CurrentScene
	{
		get
		{
			if(!string.IsNullOrEmpty(_currentScene)) 
				return _currentScene;
			else
			{
				_currentScene = Application.loadedLevelName;
				return _currentScene;
			}
		}
	}
	
	public static string PreviousScene
	{
		get
		{
			return _previousScene;
		}
	}
	
	public static string LevelToLoad
	{
		get
		{
			return _levelToLoad;
		}
	}
	
	public static bool LoadLocaleAssets
	{
		get 
		{
			return _loadLocaleAssets;
		}		
	}

	public static string BundleReference
	{
		get
		{
			return _bundleReference;
		}
	}

	public static void LoadSceneSkipLocaleLoad(string levelToLoad, bool setScenes = true)
	{
		Resources.UnloadUnusedAssets();

		if (setScenes)
		{
			// Uses the field, not CurrentScene, so the previous scene is null if no scene was
			// recorded yet.
			_previousScene = _currentScene;
			_currentScene = levelToLoad;
		}
		
		Application.LoadLevelAsync(levelToLoad);
	}
	
	public static void LoadLevelWithLoadingScene (string levelToLoad, bool loadLocale = true, string bundleOverride = null, string loadingScene = "DefaultLoadingScene")
	{
		if(string.IsNullOrEmpty(bundleOverride))
			bundleOverride = levelToLoad;

		LocalisationManager.sceneLocaleObj = null;

		_levelToLoad = levelToLoad;
		_loadLocaleAssets = loadLocale;
		_bundleReference = bundleOverride;
		
		Time.timeScale = 1f;
		// setScenes is false so the loading scene never becomes the current or previous scene.
		LoadSceneSkipLocaleLoad(loadingScene, false);
	}
	
	public static void LoadSceneWithLocale(string sceneRef, string bundleOverride = null)
	{
		if(string.IsNullOrEmpty(bundleOverride))
			bundleOverride = sceneRef;

		_bundleReference = bundleOverride;

		LocalisationManager.sceneLocaleObj = null;
		
		Time.timeScale = 1f;
		
		// Only a set override other than "en" goes through the loading scene; otherwise the scene
		// loads directly.
		if (LocalisationManager.OverrideLocale != null && !LocalisationManager.OverrideLocale.Equals("en"))
			LoadLevelWithLoadingScene(sceneRef, true, bundleOverride);
		else
			LoadSceneSkipLocaleLoad(sceneRef);
	}
}
