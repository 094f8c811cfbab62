/*
 * Drives a loading scene. On wake it drops level setup data, clears puzzle jewel statics when the
 * target is the hub, unloads unused assets and forces a collection. Shortly after start it loads
 * locale assets when requested, unloads assets again, records the previous and current scene names
 * on SceneManager, then loads the target level asynchronously. The subclass cycles a set of
 * loading visuals on a fixed interval while the load runs.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class DefaultLoadingSceneController : SceneController 
{
	public float sceneLoadDelay;

	protected AsyncOperation loadOperation;

	public override void Awake()
	{
		base.Awake ();

		if(LevelSetupData.instance != null)
		{
			LevelSetupData.Destroy ();
		}

		if(SceneManager.LevelToLoad == "HubScene")
		{
			PuzzleJewelHelper.UnloadStaticReferences();
		}

		Resources.UnloadUnusedAssets();
		GC.Collect(); 
	}
	
	public override void Start()
	{
		base.Start();

		Utility.PerformAction(this, 0.2f, ()=>
		                      {
			StartLoad();
		});
	}
	
	public virtual void StartLoad()
	{
		StartCoroutine(this.LoadLevelAsync());
	}
	
	public override void OnApplicationFocus(bool hasFocus)
	{
		SetUnityAutorotateSetting();
	}
	
	public virtual IEnumerator LoadLevelAsync()
	{
		if(SceneManager.LoadLocaleAssets)
		{
			Debug.Log ("Load Locale");
			yield return StartCoroutine(LocalisationManager.LoadCurrentLocale(SceneManager.BundleReference));
		}

		yield return Resources.UnloadUnusedAssets();

		// Names are updated before the load starts, so code reading them during the load already
		// sees the target as the current scene.
		SceneManager._previousScene = SceneManager._currentScene;
		SceneManager._currentScene = SceneManager.LevelToLoad;
		
		Debug.Log ("Load Level");
		loadOperation = Application.LoadLevelAsync(SceneManager.LevelToLoad);
		yield return loadOperation;
	}
}

public class ShimmerAndShineLoadingSceneController : DefaultLoadingSceneController
{
	public GameObject[] loadingSequence;
	
	private int currentSequenceIndex;
	public float sequenceChangeDelay = 1f;
	
	public override void Start()
	{
		// loadingSequence needs at least one entry, because index 0 is activated without a check.
		for(int i = 0; i < loadingSequence.Length; ++i)
		{
			loadingSequence[i].SetActive(false);
		}
		
		this.currentSequenceIndex = 0;
		loadingSequence[currentSequenceIndex].SetActive(true);
		StartCoroutine(WaitForSequenceChange());
		
		// base.Start runs after the first visual is shown, so the delayed load begins with a
		// visual already on screen.
		base.Start();
	}
	
	IEnumerator WaitForSequenceChange()
	{
		yield return new WaitForSeconds(sequenceChangeDelay);
		ChangeSequence();
		// Restarts itself after each change, so the cycling continues for as long as this object
		// runs coroutines.
		StartCoroutine(WaitForSequenceChange());
	}
	
	private void ChangeSequence()
	{
		for(int i = 0; i < loadingSequence.Length; ++i)
		{
			loadingSequence[i].SetActive(false);
		}
		
		++currentSequenceIndex;
		// Wraps around the array; with three entries the index runs 0, 1, 2, 0 and so on.
		currentSequenceIndex %= loadingSequence.Length;
		
		loadingSequence[currentSequenceIndex].SetActive(true);
	}
}
