// HubScene: the level carousel (CircularMenuDisplayHandler turning 24 slots, one LevelMenuOption prefab a level from
// Assets/Resources/Hub), the gallery button, the particles and the first-visit intro (the GAF prefab Hub/HubIntro).
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	public static void HubScene()
	{
		MainCamera();
		// A drag anywhere, on an option too, turns the carousel.
		TouchController touch = Add<TouchController>(Touch().gameObject, "alwaysExecDefaultHandler", true);
		HubAudio();
		// 24 slots 15 degrees apart on a ring about y: slot 0 in front, slot 1 to its right.
		GameObject menuHolder = Obj("MenuHolder", null, 0f, -1.5f, 10f);
		GameObject ring = Obj("CircularMenu", menuHolder);
		MenuSlot[] slots = Enumerable.Range(0, 24).Select(n => Add<MenuSlot>(Obj("Slot" + n, ring, 8f * Mathf.Sin(n * 15f * Mathf.Deg2Rad), 0f, -8f * Mathf.Cos(n * 15f * Mathf.Deg2Rad)), "slotNumber", n)).ToArray();
		GameObject[] options = new[] { "Palace", "Market", "Beach", "StarGarden" }.Select(level => Resources.Load<GameObject>("Hub/" + level)).ToArray();
		Add<CircularMenuDisplayHandler>(ring, "touchController", touch, "menuSlots", slots, "menuOptionPrefabs", options, "maxSpeed", 360f, "dragForce", 20f);
		Animation wiggle = Add<Animation>(menuHolder, "clip", new AnimationClip { name = "Wiggle", length = 0.5f }, "playAutomatically", false);
		Add<ParticleSystem>(Obj("LevelSelectParticles", null, 0f, -1.5f, 1f), "playOnAwake", false, "loop", false);
		ParticleSystem[] appear = Enumerable.Range(1, 3).Select(n => Particles("MenuAppearParticles" + n)).ToArray();

		GameObject gallery = Button("GalleryButton", null, 7.5f, 3.5f, 2f, 2f);
		Add<SpriteRenderer>(gallery, "sprite", Resources.Load<Sprite>("Hub/gallery_button"));
		Add<ButtonAnimation>(gallery);
		Add<UINavigateToButton>(gallery, "navigateToScene", "GalleryScene", "disableColliders", new Collider[0]);
		// Made after the carousel, which its Awake looks up.
		Add<HubSceneController>(Obj("HubSceneController"), "introAnimationString", "Hub/HubIntro", "menuAppearFrame", 45u,
			"menuAppearParticles", appear, "menuHolder", menuHolder, "galleryButton", gallery, "wiggleAnim", wiggle);
	}

	/// <summary>
	/// The hub's clips; "timeout" plays the gallery hint and then the level hint.
	/// </summary>
	static void HubAudio()
	{
		AudioManager manager = Audio("music", "entry@vox", "gallery_timeout@vox", "pick_level_timeout@vox", "palace@vox", "market@vox", "beach@vox", "stargarden@vox",
			"selected_1@vox", "selected_2@vox", "selected_3@vox", "level_select_button_sfx");
		AudioGroup(manager, "timeout", "gallery_timeout", "pick_level_timeout");
	}
}
