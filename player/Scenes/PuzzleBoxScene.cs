// PuzzleBoxScene: the puzzle box with its two doors, the jewel dock, the prize, the back button and the audio groups the scene plays.
using UnityEngine;
using UnityEngine.EventSystems;

public static partial class Scenes
{
	public static void PuzzleBoxScene()
	{
		MainCamera();
		Touch();
		Add<EventSystem>(Obj("EventSystem"));
		PuzzleAudio();
		GameObject controller = Obj("PuzzleBoxSceneController");
		Obj("PuzzleBoxMaker").AddComponent<PuzzleBoxMaker>();

		GameObject box = Obj("PuzzleBox", null, 0f, 0.8f);
		Animation animation = Add<Animation>(box, "playAutomatically", false);
		animation.clip = new AnimationClip { name = "puzzle_box_open", length = 1f };
		GameObject[] pivots = new GameObject[2];
		tk2dSprite[] doors = new tk2dSprite[2];
		SpriteRenderer[] backgrounds = new SpriteRenderer[2];
		string[] sides = { "Left", "Right" };
		for (int i = 0; i < 2; i++)
		{
			// The hinge sits at the box's outer edge, so left-door slots have positive local x.
			pivots[i] = Obj(sides[i] + "DoorPivot", box, i == 0 ? -5f : 5f, 0f);
			doors[i] = Add<tk2dSprite>(Obj(sides[i] + "Door", pivots[i], i == 0 ? 2.5f : -2.5f, 0f, 1f));
			backgrounds[i] = Add<SpriteRenderer>(Obj(sides[i] + "DoorBackground", pivots[i]));
		}
		PuzzleBoxController boxController = Add<PuzzleBoxController>(box, "leftDoorPivot", pivots[0], "rightDoorPivot", pivots[1],
			"leftDoorSprite", doors[0], "rightDoorSprite", doors[1], "leftDoorBackgroundSprite", backgrounds[0], "rightDoorBackgroundSprite", backgrounds[1],
			"slotParticlesPrefab", Resources.Load<GameObject>("PuzzleGeneration/SlotParticles"));

		GameObject dock = Obj("JewelDock", null, 0f, -4f);
		JewelDock jewelDock = Add<JewelDock>(dock, "spacing", 2.2f, "jewelAppearParticles", Particles("JewelAppearParticles", dock.transform));

		tk2dSprite prize = Add<tk2dSprite>(Inactive(Obj("Prize", null, 0f, 0.8f, -3f)));
		GameObject ui = Obj("UI");
		GameObject back = Button("BackButton", ui.transform, -8f, 4.5f, 1.5f, 1.5f);
		Add<ButtonAnimation>(back);
		Add<UISendMessageOnClick>(back, "receiver", controller, "message", "OnBackButtonPressed");

		Add<PuzzleBoxSceneController>(controller, "puzzleBoxController", boxController, "puzzleBoxAnimation", animation, "jewelDock", jewelDock,
			"prizeSprite", prize, "ui", ui, "revealParticles", Particles("RevealParticles", null), "transitionParticles", Particles("TransitionParticles", null));
	}

	/// <summary>
	/// The clips the scene's code plays; groups play their children in order, those with a
	/// "|filter" only where the call's filter values pass it.
	/// </summary>
	static void PuzzleAudio()
	{
		AudioManager manager = Audio("correct_slot_sfx", "jewel_pickup_sfx", "box_opens_sfx", "feedback_incorrect_2@vox",
			"return@vox", "complete_jewels_placed_group@vox", "box_opens_group@vox", "game_complete_group@vox");
		AudioGroup(manager, "tutorial_group", "tutorial_1", "tutorial_2", "tutorial_no_outlines|firstNoOutlines==true", "timeout_1a");
		AudioGroup(manager, "return_first_no_outlines", "return_no_outlines_first|firstNoOutlines==true", "return_no_outlines|firstNoOutlines==false");
		AudioGroup(manager, "timeout_group", "timeout_1a", "timeout_no_outlines|hasSlotsWithNoOutlines==true");
		AudioGroup(manager, "tutorial_complete_group", "tutorial_complete", "timeout_1a");
		AudioGroup(manager, "feedback_incorrect_group", "feedback_incorrect_1|hasSlotsWithNoOutlines==false", "feedback_incorrect_no_outlines|hasSlotsWithNoOutlines==true");
	}
}
