// LoadingTestScene1: the developer test scene (its Navigate button flips to LoadingTestScene2), and the
// developer aids that belong in no shipped scene (shared/notes/placement.md E): the frame rate readout,
// the Space-key transition rig, the editor markers, the finger-follow test and the sub-mesh experiment.
using UnityEngine;

public static partial class Scenes
{
	public static void LoadingTestScene1()
	{
		Camera camera = LoadingTestScene();
		Add<CameraControllerTest>(camera.gameObject);
		GameObject fps = Obj("FramerateTracker");
		Add<GUIText>(fps);
		Add<FramerateTracker>(fps);
		GameObject transition = Obj("Transition");
		Add<MeshRenderer>(transition, "m_Materials", new[] { Resources.Load<Material>("Transitions/Wipe") });
		Add<TransitionManager>(transition, "controlTexture", Resources.Load<Texture2D>("Transitions/WipeControl"), "intermediateTexture", Resources.Load<Texture2D>("Transitions/Intermediate"));
		GameObject marker = Obj("Marker", null, -6f, 3f);
		Add<DisplayTransformPosition>(marker);
		Add<DrawGizmo>(marker);
		Add<BoxColliderVisualiser>(marker);
		Add<Draggable>(Button("Draggable", null, 6f, 3f));
		GameObject quads = Obj("TwoQuads", null, -6f, -3f);
		Add<MeshFilter>(quads);
		Add<MeshRenderer>(quads);
		Add<TwoQuadsOneMesh>(quads);
	}
}
