// The level scenes (PalaceScene, MarketScene, BeachScene, StarGardenScene): one builder around GameSceneController
// and LevelGenerator, whose fields come from the level's data in Assets/Resources/LevelGeneration; the player
// character, the HUD (pause button, pause menu, chest counters, results overlay) and the level's audio.
using System.Collections.Generic;
using System.Linq;
using GAF.Core;
using GAFInternal.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	public static void PalaceScene() { LevelScene("Palace"); }
	public static void MarketScene() { LevelScene("Market"); }
	public static void BeachScene() { LevelScene("Beach"); }
	public static void StarGardenScene() { LevelScene("StarGarden"); }

	const int UILayer = 5;

	static void LevelScene(string level)
	{
		// The hub sets the level before loading its scene; the scene is named after it.
		ApplicationModel.levelName = level;
		Camera uiCamera = Add<Camera>(Obj("UICamera", (Transform)null, 0f, -1000f, -10f), "orthographic", true, "orthographicSize", 5.4f, "depth", 1f, "cullingMask", 1 << UILayer);
		// The HUD, drawn by the UI camera: pause button and menu, the chest counters, the results overlay.
		GameObject hud = UI(Obj("HUD", (Transform)null, 0f, -1000f));
		Add<Canvas>(hud, "renderMode", RenderMode.ScreenSpaceCamera, "worldCamera", uiCamera);
		Add<GraphicRaycaster>(hud);
		Button pauseButton = UIButton("PauseButton", hud, -8.6f, 4.4f, 1.2f);
		Add<ButtonAnimation>(pauseButton.gameObject);
		GameObject pauseMenu = Inactive(UI(Obj("PauseMenu", hud)));
		Button resume = UIButton("ResumeButton", pauseMenu, 0f, 1.5f, 3f);
		Button restart = UIButton("RestartButton", pauseMenu, 0f, 0f, 3f);
		Button quit = UIButton("QuitButton", pauseMenu, 0f, -1.5f, 3f);
		GameObject counters = UI(Obj("CoinChestUI", hud, 6f, 4.4f));
		CoinChestUIController coinChestUi = Add<CoinChestUIController>(counters, "coinChestUis", Enumerable.Range(2, 4).Select(n => ChestCounter(counters, n)).ToArray());
		GameObject overlay = Inactive(UI(Obj("EndOfLevelOverlay", hud)));
		EndOfLevelOverlayController overlayController = Add<EndOfLevelOverlayController>(overlay);
		Button jewelryBox = UIButton("JewelryBoxButton", overlay, 0f, -2f, 3f);

		// Touches are cast only on the touch receivers' layer (Default: the player, the blockage obstacles), so a swipe
		// that starts over a coin, a trigger (Collidable) or the ground still reaches the player's default handlers.
		Set(Touch(), "layerMask", (LayerMask)1);
		Add<EventSystem>(Obj("EventSystem"));
		AudioSource[] voices = LevelAudio(level.ToLower());

		// The main camera and the player character wake together, as each looks the other up in Awake.
		GameObject flight = Obj("Flight");
		GameObject cameraObject = Obj("Main Camera", flight, 0f, 12f, -10f);
		cameraObject.tag = "MainCamera";
		Add<Camera>(cameraObject, "orthographic", true, "orthographicSize", 5.4f, "cullingMask", ~(1 << UILayer));
		Add<GameCameraController>(cameraObject, "levelHeight", LevelSegment.levelSegmentHeight);
		Add<GlowEffect.GlowEffect>(cameraObject).enabled = false;
		// The sun keeps ahead of the camera (the player's shadow looks it up as "LightSource").
		GameObject sun = Obj("LightSource", flight, 10f, 20f, 5f);
		Add<SpriteRenderer>(sun, "sprite", Resources.Load<Sprite>("LevelGeneration/Art/sun"));
		Add<SunPosition>(sun);
		// The player character: flight, steering, animation (GAF clip, carpet, mouths), particles and shadow.
		GameObject player = Obj("Player", flight, 2f, 12f);
		Add<BoxCollider2D>(player, "size", new Vector2(2f, 1.5f));
		GAFBakedMovieClip clip = Add<GAFBakedMovieClip>(Obj("ss_GRAND_MASTER_KEYPOSE_baked", player), "wrapMode", GAFWrapMode.Once, "sequences", Sequences(), "parts", Parts(), "events", PetEvents());
		Add<PetAudioEventHandler>(clip.gameObject);
		Animator carpet = Add<Animator>(Obj("Carpet", player, 0f, -0.6f));
		Mouth("flappyMouthShimmer", player, clip, "shimmer_mouth", voices[0]);
		Mouth("flappyMouthShine", player, clip, "shine_mouth", voices[1]);
		GameObject particles = Obj("ParticleController", player);
		Add<ParticleController>(particles, "bakedMovieClip", clip, "trailEmission", 20f, "carpetTrail", new[] { Particles("CarpetTrail", particles, true) },
			"coinParticles", Particles("CoinParticles", particles, true), "boostCoinParticles", new[] { Particles("BoostParticles", particles, true) },
			"collisionParticles", Particles("CollisionParticles", particles, true),
			"shimmerParticles", Particles("ShimmerMagic", particles, true), "shineParticles", Particles("ShineMagic", particles, true),
			"shimmerHover", Particles("ShimmerHover", particles, true), "shineHover", Particles("ShineHover", particles, true),
			"shimmerPartName", "shimmer_hand", "shinePartName", "shine_hand", "shimmerHoverPartName", "shimmer_hover", "shineHoverPartName", "shine_hover");
		Add<Rigidbody2D>(player);
		// Climbing and diving move the speed caps between these limits.
		PlayerController playerController = Add<PlayerController>(player, "angleMaxVelocityLowerLimit", new Vector2(8f, 10f), "angleMaxVelocityUpperLimit", new Vector2(18f, 20f),
			"upVelocityMod", new Vector2(0.5f, 0.5f), "downVelocityMod", new Vector2(0.5f, 0.5f));
		Add<PlayerTouchReceiver>(player);
		Add<PlayerAnimController>(player, "carpetAnim", carpet);
		Add<ShadowCaster>(player, "numOfRays", 5, "rayDistance", 35f, "material", Resources.Load<Material>("LevelGeneration/Art/shadow"));

		GameSceneJewelManager jewels = Add<GameSceneJewelManager>(Obj("JewelManager"), "jewelParticlePrefab", Resources.Load<GameObject>("LevelGeneration/OtherPrefabs/JewelParticles"),
			"jewelConstantParticlePrefab", Resources.Load<GameObject>("LevelGeneration/OtherPrefabs/JewelSparkle"));
		ParticleSystem reveal = Particles("PrizeRevealParticles", null, true);
		ParticleSystem chestOpen = Particles("ChestOpenParticles", null, true);
		Add<TutorialManager>(Obj("TutorialManager"), "player", playerController, "swipeDistance", 10f, "requiredSwipeMoveDistance", 2f);

		// The generator's fields are the level's data, as LevelSetupData finds it through LevelCollections.
		GameObject controllerObject = Obj("GameSceneController");
		LevelCollection data = Resources.Load<LevelCollections>(LevelSetupData.levelCollectionsPath).GetCollection(level);
		SegmentPrefabCollection segments = Resources.Load<SegmentPrefabCollection>(data.segmentCollectionPath);
		Add<LevelGenerator>(controllerObject, "levelEditorData", Resources.Load<LevelEditorData>(LevelSetupData.dataPath),
			"levelDefinitionCollection", Resources.Load<LevelDefinitionCollection>(data.levelDefinitionsPath),
			"startPrefabCollection", Resources.Load<LevelPrefabCollection>(data.startCollectionPath),
			"endPrefabCollection", Resources.Load<LevelPrefabCollection>(data.endCollectionPath),
			"genericCollection", Resources.Load<LevelPrefabCollection>(LevelSetupData.genericCollectionPath),
			"levelSegmentCollection", segments, "tutorialSegmentPrefab", segments.tutorialSegment,
			"parallaxControllerPrefab", Resources.Load<GameObject>(data.parallaxControllerPath),
			"coinPrefab", Resources.Load<GameObject>(LevelSetupData.coinPrefabPath));
		GameSceneController controller = Add<GameSceneController>(controllerObject, "jewelManager", jewels, "coinChestUiController", coinChestUi,
			"pauseButton", pauseButton.gameObject, "pauseMenu", pauseMenu, "endOfLevelOverlay", overlayController, "playerController", playerController,
			"prizeRevealParticles", reveal, "chestOpenParticles", chestOpen);
		pauseButton.onClick.AddListener(controller.OnPausePressed);
		resume.onClick.AddListener(controller.OnResumePressed);
		restart.onClick.AddListener(controller.OnRestartPressed);
		quit.onClick.AddListener(controller.OnQuitPressed);
		jewelryBox.onClick.AddListener(controller.OnJewelryBoxPressed);
	}

	/// <summary>
	/// The AudioManager with the clips that the level and its events play, on their channels; the two
	/// character voice channels have their first sources, "Shimmer01" and "Shine01", in the scene.
	/// </summary>
	static AudioSource[] LevelAudio(string level)
	{
		List<string> clips = new List<string> { "outside_music", "inside_music", "treasure_music", "end_stinger@music", "trace_pattern_loop_sfx@sfx_loop" };
		clips.AddRange(new[] { "level_start_group", "tut_swipe_prompt", "tut_swipe_success", "tut_3", "boost_coin_group",
			"collision_sequential_response", "collision_response_group", "chest_nearby_group", "chest_approach_group", "chest_open_group",
			"chest_trace_shape", "tut_chest_approach_1", "tut_chest_approach_2", "tut_trace_success_group", "jewel_shape_group_shimmer",
			"tut_jewel_collected_3", "tut_jewel_collected_group", "blockage_group", "blockage_clear_group", "clearblockage_group",
			"tut_blockage_cleared", "blockage_" + level + "_instruction" }.Select(c => c + "@Shimmer"));
		// The chest count is asked for as the level start voice ends, which still holds Shimmer's one source then: the other voice says it.
		clips.AddRange(new[] { "chest_count_group", "generic_animal_group", "tala_group", "nahal_group", "jewel_shape_group" }.Select(c => c + "@Shine"));
		clips.AddRange(new[] { "boost_sfx", "impact_sfx_group", "common_button_sfx", "chest_opens_sfx", "trace_pattern_appears_sfx",
			"trace_pattern_press_sfx", "blockage_opens_sfx", "gem_stinger" });
		clips.AddRange(Enumerable.Range(1, 5).Select(i => "coin_sfx_0" + i));
		clips.AddRange(PetEvents().Select(e => e.data[0]));
		AudioManager manager = Audio(clips.ToArray());
		manager.channels.AddRange(new[] { "Shimmer", "Shine", "sfx_loop", "music" }.Select(n => new AudioChannelDef(n)));
		// Two music sources, so the end stinger sounds over the level's music.
		manager.channels.Last().maxInstances = 2;
		return new[] { "Shimmer", "Shine" }.Select(channel =>
		{
			GameObject go = Obj(channel + "01", manager.transform);
			AudioSource source = Add<AudioSource>(go, "playOnAwake", false);
			Add<AudioQueueManager>(go, "channel", channel);
			return source;
		}).ToArray();
	}

	/// <summary>
	/// The character clip's sequences at 30 frames a second: flight, pickups, collisions, chests and each level's
	/// blockage. The pickups and collisions hold the frames of the pet sounds' events (PetEvents); the others
	/// follow one another after them.
	/// </summary>
	static List<GAFSequence> Sequences()
	{
		string levels = string.Join(" ", new[] { "palace", "market", "beach", "stargarden" }.Select(l => string.Join(" ", new[] { "_intro", "_magic_idle", "_magic_interaction", "_cast_spell", "_cheer" }.Select(s => l + s))));
		var lengths = new Dictionary<string, uint>
		{
			{ "fly_slow_000 fly_fast_000 fly_up_045 fly_down_-045 collide_static arrive_at_chest chest_magic_01 chest_magic_02 chest_magic_03 wait_for_interaction_chest chest_celebrate_01 collect_01 collect_02 collect_03 collect_04 collect_05 " + levels, 30 },
			{ "fly_down_transition fly_up_transition fly_slow_transition fly_fast_transition", 8 },
			{ "collide_01 collide_02 return_to_carpet", 20 }
		};
		var starts = new Dictionary<string, uint> { { "collide_01", 131 }, { "collide_02", 151 }, { "collect_01", 361 }, { "collect_02", 616 }, { "collect_03", 671 }, { "collect_04", 1311 }, { "collect_05", 1341 } };
		var sequences = new List<GAFSequence>();
		uint frame = 1371;
		foreach (var entry in lengths)
		{
			foreach (string name in entry.Key.Split(' '))
			{
				uint start;
				if (!starts.TryGetValue(name, out start))
				{
					start = frame;
					frame += entry.Value;
				}
				sequences.Add(new GAFSequence { name = name, startFrame = start, endFrame = start + entry.Value - 1 });
			}
		}
		return sequences;
	}

	/// <summary>
	/// The clip's dispatch events at frames PetAudioEventHandler subscribes to, each naming its sound: the
	/// two collisions and the five pickups.
	/// </summary>
	static List<GAFDispatchEvent> PetEvents()
	{
		var sounds = new Dictionary<uint, string> { { 140, "pet_timid" }, { 163, "pet_scared" }, { 373, "pet_combo_01" }, { 627, "pet_combo_02" },
			{ 683, "pet_combo_03" }, { 1326, "pet_combo_04" }, { 1341, "pet_combo_05" } };
		return sounds.Select(e => new GAFDispatchEvent { frame = e.Key, data = new List<string> { e.Value } }).ToList();
	}

	/// <summary>
	/// The clip's parts that the mouths and the magic particles follow (pixels from the clip's origin, y down).
	/// </summary>
	static List<GAFPart> Parts()
	{
		var parts = new List<GAFPart>();
		foreach (string name in new[] { "shimmer_mouth", "shine_mouth", "blockage_shimmer_mouth", "blockage_shine_mouth", "shimmer_hand", "shine_hand", "shimmer_hover", "shine_hover" })
		{
			float x = name.Contains("shimmer") ? -40f : 40f;
			float y = name.Contains("hover") ? 60f : name.Contains("hand") ? 10f : -30f;
			parts.Add(new GAFPart { name = name, keys = new List<GAFPartKey> { new GAFPartKey { frame = 1, position = new Vector2(x, y) } } });
		}
		return parts;
	}

	static void Mouth(string name, GameObject player, GAFBakedMovieClip clip, string part, AudioSource voice)
	{
		GameObject mouth = Obj(name, player);
		Add<tk2dSprite>(mouth, "spriteName", "mouth_idle");
		Add<tk2dSpriteAnimator>(mouth, "clips", new[] { new tk2dSpriteAnimationClip { name = "Idle", loop = true }, new tk2dSpriteAnimationClip { name = "LipFlap", length = 0.25f, loop = true } });
		Add<LipFlapController>(mouth, "partName", part, "bakedMovieClip", clip, "characterAudioSource", voice);
	}

	static GameObject UI(GameObject go)
	{
		go.layer = UILayer;
		return go;
	}

	/// <summary>
	/// A uGUI button of the HUD: its hit area is a 2D collider, its look a placeholder sprite named after it.
	/// </summary>
	static Button UIButton(string name, GameObject parent, float x, float y, float width)
	{
		GameObject go = UI(Button(name, parent.transform, x, y, width, 1.2f));
		Add<SpriteRenderer>(go, "sprite", Resources.Load<Sprite>("UI/" + name));
		return Add<Button>(go);
	}

	/// <summary>
	/// The counter for a level of n chests: the coin count and a row of n empty and n filled chest slots.
	/// </summary>
	static CoinChestUI ChestCounter(GameObject parent, int chests)
	{
		GameObject go = UI(Obj("CoinChestUI" + chests, parent));
		GameObject text = UI(Obj("CoinCount", go, -2f, 0f));
		Add<TextMesh>(text, "text", "0");
		GameObject[] empty = new GameObject[chests], filled = new GameObject[chests];
		for (int i = 0; i < chests; i++)
		{
			empty[i] = UI(Obj("EmptySlot" + (i + 1), go, i * 0.8f, 0f));
			Add<SpriteRenderer>(empty[i], "sprite", Resources.Load<Sprite>("UI/chest_slot_empty"));
			filled[i] = UI(Obj("FilledSlot" + (i + 1), go, i * 0.8f, 0f, -0.1f));
			Add<SpriteRenderer>(filled[i], "sprite", Resources.Load<Sprite>("UI/chest_slot_filled"));
		}
		return Add<CoinChestUI>(go, "coinCountText", text.GetComponent<TextMesh>(), "emptySlots", empty, "filledSlots", filled);
	}
}
