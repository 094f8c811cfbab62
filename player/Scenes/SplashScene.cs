// SplashScene: the first scene, one object with the splash controller.
using UnityEngine;

public static partial class Scenes
{
	public static void SplashScene()
	{
		MainCamera();
		Add<SplashSceneController>(Obj("SplashSceneController"));
	}
}
