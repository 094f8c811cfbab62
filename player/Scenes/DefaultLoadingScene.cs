// DefaultLoadingScene: the animated loading controller with three frames, and the "Loading..." label.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Nothing in this scene receives touch or sound, so only the camera is set up before the
	/// controller.
	/// </summary>
	public static void DefaultLoadingScene()
	{
		MainCamera();
		GameObject controller = Obj("DefaultLoadingSceneController");
		GameObject[] frames = new GameObject[3];
		for (int i = 0; i < frames.Length; i++)
		{
			// Frame i is a child of the controller and takes the sprite Loading/loading_i, so
			// resources numbered 0 to 2 must exist.
			frames[i] = Obj("LoadingFrame" + i, controller);
			Add<SpriteRenderer>(frames[i], "sprite", Resources.Load<Sprite>("Loading/loading_" + i));
		}
		// The frames are handed over in index order, 0 to 2, with sequenceChangeDelay set to 0.05.
		Add<ShimmerAndShineLoadingSceneController>(controller, "loadingSequence", frames, "sequenceChangeDelay", 0.05f);
		GameObject text = Obj("LoadingText", controller, 0f, -3f);
		Add<TextMesh>(text, "text", "Loading");
		Add<LoadingText>(text);
	}
}
