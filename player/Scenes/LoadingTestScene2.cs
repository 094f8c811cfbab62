// LoadingTestScene2: the developer test scene; its Navigate button flips back to LoadingTestScene1.
using UnityEngine;

public static partial class Scenes
{
	public static void LoadingTestScene2()
	{
		LoadingTestScene();
	}

	/// <summary>
	/// What both test scenes hold: a camera, the test controller and a button that sends it "Navigate".
	/// </summary>
	static Camera LoadingTestScene()
	{
		Camera camera = MainCamera();
		Touch();
		GameObject controller = Obj("LoadingTestSceneController");
		Add<LoadingTestSceneController>(controller);
		Add<UISendMessageOnClick>(Button("NavigateButton", controller.transform, 0f, 0f, 3f, 1.5f), "receiver", controller, "message", "Navigate");
		return camera;
	}
}
