/*
 * Toggles between two loading test scenes: Navigate loads the other one through SceneManager and
 * does nothing in any other scene.
 */
using UnityEngine;

public class LoadingTestSceneController : SceneController
{
    public void Navigate()
    {
        if (Application.loadedLevelName == "LoadingTestScene1")
            SceneManager.LoadSceneWithLocale("LoadingTestScene2");
        else if (Application.loadedLevelName == "LoadingTestScene2")
            SceneManager.LoadSceneWithLocale("LoadingTestScene1");
    }
}
