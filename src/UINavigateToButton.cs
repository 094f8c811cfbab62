/*
 * Optionally disables its own collider and the listed colliders, turns off the TouchController and
 * plays an optional sound. It then changes scene, either at once or after pauseTime seconds.
 */
using UnityEngine;


public class UINavigateToButton : UIBaseButton
{
	public string navigateToScene;
	public Collider[] disableColliders;
	public bool disableColliderOnClick;
	public float pauseTime;
	
	public string executeActionSfxKey;
	
	public bool useSceneLoader;
	public string sceneLoaderSceneName = string.Empty;
	
	public override void ExecuteButtonAction()
	{
		if (disableColliderOnClick)
		{
			// A 3D Collider is tried first. Collider2D is checked only when none is found, and a
			// warning is logged if neither exists.
			Collider col = GetComponent<Collider>();
			
			if (col != null)
			{
				col.enabled = false;
			}
			else
			{
				Collider2D collider2D = GetComponent<Collider2D>();
				
				if (collider2D != null)
				{
					collider2D.enabled = false;
				}
				else
				{
					Debug.LogWarning(gameObject.name + " doesn't have a collider or collider2D component.");
				}
			}
			
			foreach(Collider col2 in disableColliders)
			{
				col2.enabled = false;
			}
		}
		
		touchController.enabled = false;
	
		if (!string.IsNullOrEmpty(executeActionSfxKey))
		{
			AudioManager.Play(executeActionSfxKey);
		}
		
		if (pauseTime > 0.0f)
		{
			Utility.PerformAction(this, pauseTime, ChangeScene);
		}
		else
		{
			ChangeScene();
		}
	}
	
	public void ChangeScene()
	{
		if (useSceneLoader)
		{
			// An empty sceneLoaderSceneName is passed to the loader as null instead of as the
			// empty string.
			if (string.IsNullOrEmpty(sceneLoaderSceneName))
			{
				SceneManager.LoadLevelWithLoadingScene(navigateToScene, true, null, "DefaultLoadingScene");
			}
			else
			{
				SceneManager.LoadLevelWithLoadingScene(navigateToScene, true, sceneLoaderSceneName, "DefaultLoadingScene");
			}
		}
		else
		{
			SceneManager.LoadSceneWithLocale(navigateToScene);
		}
			
	}
}
