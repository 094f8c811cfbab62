/*
 * Tests for the flight levels. Fly makes profile 0 with the given first-flight flag and puzzle id,
 * then starts a level scene. Each test then drives it with Run commands ("wait", "drag", "tap",
 * "key", "background") and checks scene objects, Time.timeScale and the "sound: " lines that the
 * engine writes into the shared log. Segments and Sounds read state back: Segments lists the
 * level's segment children in order, and Sounds gives logged sound names with their prefix
 * removed. The last few facts build components directly (ShadowCaster, TrackPath with
 * TrackBuilder, TrackActiveTransform, array Remove) and need no finished flight.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The level scenes (issue 10): J15 flying a level, J19 pause, resume, restart and quit, and the rules they
/// rest on. Every flight here stays before the level's first chest.
/// </summary>
public class LevelTests : JobTest
{
	/// <summary>
	/// Starts a level scene for a new profile on the given puzzle, on its first flight or a later one.
	/// </summary>
	static void Fly(bool firstFlight, int puzzleId = 0, string scene = "PalaceScene")
	{
		ProfileManager.CreateNewProfile(0, "Ann");
		// The profile's flags are set before Host.Start, so the scene is loaded from this profile
		// as set here.
		ProfileManager.ActiveProfile.IsFlyingGameFirstPlay = firstFlight;
		ProfileManager.ActiveProfile.PuzzleId = puzzleId;
		Host.Start(scene);
	}

	static PlayerController Player
	{
		get { return Object.FindObjectOfType<PlayerController>(); }
	}

	/// <summary>
	/// The built level's segments in order, by prefab name.
	/// </summary>
	static List<string> Segments()
	{
		Transform level = GameObject.Find("LevelObjects").transform;
		// Only children that carry a LevelSegment count, so other objects under LevelObjects are
		// skipped. Names keep the "(Clone)" suffix of instantiated prefabs, as in "Chest(Clone)".
		return Enumerable.Range(0, level.childCount).Select(i => level.GetChild(i)).Where(t => t.GetComponent<LevelSegment>() != null).Select(t => t.name).ToList();
	}

	List<string> Sounds(string prefix)
	{
		// Substring(7) cuts the seven characters of "sound: ", so "sound: tut_swipe_prompt"
		// becomes "tut_swipe_prompt". The prefix narrows the result to sounds whose names start
		// with it.
		return log.Where(l => l.StartsWith("sound: " + prefix)).Select(l => l.Substring(7)).ToList();
	}

	[Fact]
	public void J15_FirstFlightWaitsForTheTutorialSwipe()
	{
		Fly(firstFlight: true);
		Run("wait 2.5");
		Assert.Contains("tut_swipe_prompt", Sounds("tut_"));
		float x = Player.transform.position.x;
		Run("wait 1");
		// On a first flight the player holds still until the swipe: over a further second its x
		// stays the same to three decimal places.
		Assert.Equal(x, Player.transform.position.x, 3);
		Assert.DoesNotContain("tut_swipe_success", Sounds("tut_"));

		// A finger drawn 300 screen pixels straight up from the player is the tutorial swipe.
		Run("drag Player 0 300", "wait 2");
		Assert.Contains("tut_swipe_success", Sounds("tut_"));
		Run("wait 3");
		// Once the swipe is done the flight runs on, covering more than 5 units of x in 3 s.
		Assert.True(Player.transform.position.x > x + 5f);
	}

	[Fact]
	public void J15_LaterFlightCollectsCoinsTakesABoostAndBouncesOffACloud()
	{
		Fly(firstFlight: false);
		// Read straight after the scene starts: a later flight logs no "tut_" sound at all.
		Assert.Empty(Sounds("tut_"));
		Run("wait 2.6");
		Assert.Contains("level_start_group", Sounds("level_"));
		// A path's coins sound higher one by one and count once each, and its last coin plays a collect animation.
		Assert.Equal(new[] { "coin_sfx_01", "coin_sfx_02", "coin_sfx_03", "coin_sfx_04", "coin_sfx_05" }, Sounds("coin_sfx"));
		Assert.Equal("5", GameObject.Find("CoinCount").GetComponent<TextMesh>().text);
		// The collect sequence's name is kept here, because the pet's sound name is taken from it
		// below.
		string collect = PlayerAnimController.Anim.currentSequence.name;
		Assert.StartsWith("collect_0", collect);

		Run("wait 0.6");
		// The pet's sound for that animation plays at its event frame.
		Assert.Equal(new[] { "pet_combo_" + collect.Substring(8) }, Sounds("pet_"));
		Assert.Contains("boost_sfx", Sounds("boost"));
		// The boost coin does not count.
		Assert.Equal(5, GameSceneController.coinCount);
		// The boost leaves the player's x velocity above one and a half times its
		// initialMaxXVelocity.
		Assert.True(Player.Velocity.x > Player.initialMaxXVelocity * 1.5f);

		// Steered up into the cloud ahead, the player reacts and bounces off its underside, staying below it.
		float cloudBottom = GameObject.Find("Cloud(Clone)").GetComponent<Collider2D>().bounds.min.y;
		Run("drag Player 0 400", "wait 1.5");
		Assert.Contains("impact_sfx_group", Sounds("impact"));
		// The player's top edge stays under the bottom edge of the cloud's collider, which was
		// read before the drag.
		Assert.True(Player.GetComponent<Collider2D>().bounds.max.y < cloudBottom);

		Assert.Contains("chest_count_group", Sounds("chest_count"));

		// The sky layer follows the camera along (a frame behind, as the camera moves after the layers).
		float cameraX = Camera.main.transform.position.x;
		// Past x 40 the camera has scrolled well into the level, and the sky trails it by between
		// 0 and 0.5 units.
		Assert.True(cameraX > 40f);
		Assert.InRange(cameraX - GameObject.Find("Sky").transform.position.x, 0f, 0.5f);
	}

	[Fact]
	public void J19_PauseResumeRestartAndQuit()
	{
		Fly(firstFlight: false);
		Run("wait 1", "tap PauseButton");
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(GameObject.Find("PauseMenu"));
		Assert.Null(GameObject.Find("PauseButton"));
		float x = Player.transform.position.x;
		Run("wait 1");
		// With timeScale at 0, a second of waiting leaves x exactly unchanged, checked with no
		// tolerance.
		Assert.Equal(x, Player.transform.position.x);

		Run("tap ResumeButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameObject.Find("PauseMenu"));
		Assert.Contains("common_button_sfx", Sounds("common"));

		// Escape toggles the pause: the first press pauses and the second resumes.
		Run("key Escape");
		Assert.Equal(0f, Time.timeScale);
		Run("key Escape");
		Assert.Equal(1f, Time.timeScale);

		// Going to the background pauses; coming back leaves the game paused.
		Run("background");
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(GameObject.Find("PauseMenu"));

		// A jewel is collected while paused so the restart can be seen to clear it: afterwards the
		// collected list is empty and coinCount is back at 0.
		ProfileManager.ActiveProfile.CollectJewel(ProfileManager.ActiveProfile.SpawnableJewels()[0]);
		Run("tap RestartButton", "wait 1");
		// The restart passes through DefaultLoadingScene, comes back to PalaceScene and restores
		// timeScale to 1.
		Assert.Contains("scene loaded: DefaultLoadingScene", log);
		Assert.Equal("PalaceScene", Scene);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(ProfileManager.ActiveProfile.GetCollectedJewels());
		Assert.Equal(0, GameSceneController.coinCount);

		// Quit from the pause menu lands in HubScene after 2 s.
		Run("wait 1", "tap PauseButton", "tap QuitButton", "wait 2");
		Assert.Equal("HubScene", Scene);
	}

	[Fact]
	public void TheDefinitionHasOneChestLessThanThePuzzleHasJewels()
	{
		Fly(firstFlight: false, puzzleId: 3, scene: "BeachScene");
		// The chest count is one less than the jewel count. For example, 5 jewels gives 4 chests,
		// four Chest(Clone) segments and an object named "CoinChestUI4".
		int chests = PuzzleJewelHelper.GetCurrentPuzzleJewelCount() - 1;
		Assert.Equal(chests, Segments().Count(s => s == "Chest(Clone)"));
		Assert.Equal(chests, LevelSetupData.instance.chestSegmentCount);
		Assert.NotNull(GameObject.Find("CoinChestUI" + chests));
	}

	[Fact]
	public void TheTutorialStartsAtTheFirstChestSegment()
	{
		Fly(firstFlight: false, scene: "MarketScene");
		List<string> later = Segments();
		Fly(firstFlight: true, scene: "MarketScene");
		// The tutorial takes the place of every segment up to and including the first chest. A
		// first flight's list is "Tutorial(Clone)" followed by what comes after that chest in the
		// later flight's list. Were there no chest, IndexOf gives -1 and Skip(0) would keep the
		// whole list.
		Assert.Equal(new[] { "Tutorial(Clone)" }.Concat(later.Skip(later.IndexOf("Chest(Clone)") + 1)), Segments());
	}

	[Fact]
	public void ThePlayerIsKeptWithinTheLevelBounds()
	{
		// Both directions are tested, each with a fresh scene from Fly. +4000 tests the top bound,
		// height × (1 − boundsPercentage.y), and −4000 tests the bottom bound, height ×
		// boundsPercentage.x. For example, a height of 10 and a y of 0.2 put the top bound at 8.
		foreach (int swipe in new[] { 4000, -4000 })
		{
			Fly(firstFlight: false, scene: "StarGardenScene");
			float height = Camera.main.GetComponent<GameCameraController>().levelHeight;
			float bound = swipe > 0 ? height * (1f - Player.boundsPercentage.y) : height * Player.boundsPercentage.x;
			Run("drag Player 0 " + swipe);
			List<float> heights = new List<float>();
			// Sampling every one of 270 frames catches the furthest point reached, not just where
			// the player ends.
			for (int frame = 0; frame < 270; frame++)
			{
				Host.Frames(1);
				heights.Add(Player.transform.position.y);
			}
			// Never past the bound by more than a frame's step, and ending at it.
			Assert.InRange(swipe > 0 ? heights.Max() : heights.Min(), bound - 0.3f, bound + 0.3f);
			Assert.InRange(heights.Last(), bound - 0.5f, bound + 0.5f);
		}
	}

	[Fact]
	public void ARebuiltLevelStartsAtItsFirstSegmentAndASecondAnimControllerLeavesTheFirst()
	{
		Fly(firstFlight: false);
		Run("wait 6");
		Object.FindObjectOfType<LevelGenerator>().InitialiseLevel();
		LevelSegment[] segments = GameObject.Find("LevelObjects").GetComponentsInChildren<LevelSegment>(true);
		// Rebuilt after 6 s of flight, the first two segments are active again and the third is
		// not, as at the start.
		Assert.Equal(new[] { true, true, false }, segments.Take(3).Select(s => s.gameObject.activeSelf));

		new GameObject("Copy").AddComponent<PlayerAnimController>();
		Run("wait 0.1");
		// A second PlayerAnimController on a new object leaves the static Anim still set.
		Assert.NotNull(PlayerAnimController.Anim);
	}

	/// <summary>
	/// The subclass only exists to let the test read ShadowCaster's meshGO.
	/// </summary>
	class Caster : ShadowCaster
	{
		public GameObject Mesh { get { return meshGO; } }
	}

	[Fact]
	public void AShadowCasterEnabledLateCastsAndTakesItsMeshAlongWhenDestroyed()
	{
		Fly(firstFlight: false);
		GameObject go = new GameObject("Caster");
		go.SetActive(false);
		Caster caster = go.AddComponent<Caster>();
		caster.enabled = false;
		// The object is activated first and the disabled caster is enabled after, so it starts
		// from a late enable rather than as a component present at activation.
		go.SetActive(true);
		caster.enabled = true;
		Run("wait 0.1");
		Assert.DoesNotContain(log, l => l.StartsWith("[exception]"));
		GameObject mesh = caster.Mesh;
		Object.Destroy(caster);
		Run("wait 0.1");
		// == uses Unity's overloaded equality, which is true for a destroyed object; Assert.Null
		// would see the C# reference, which is still there.
		Assert.True(mesh == null);
	}

	[Fact]
	public void TheTrackMeshVerticesMatchTheirUVsAlongThePath()
	{
		TrackPath path = new GameObject("Path").AddComponent<TrackPath>();
		path.wrapPaths = false;
		path.nodes[1].origin = new Vector3(3f, 0f, 0f);
		path.nodes[2].origin = new Vector3(4f, 0f, 0f);
		TrackBuilder builder = path.gameObject.AddComponent<TrackBuilder>();
		builder.pathEditor = path;
		builder.CreateNormalMesh();
		Mesh mesh = path.GetComponent<MeshFilter>().mesh;
		// The expected pairs are 0/4, 3/4 and 4/4 of the path's length of 4, one pair per node.
		// The UVs' x must match the vertices' x one to one.
		Assert.Equal(new[] { 0f, 0f, 0.75f, 0.75f, 1f, 1f }, mesh.vertices.Select(v => v.x));
		Assert.Equal(mesh.uv.Select(u => u.x), mesh.vertices.Select(v => v.x));
	}

	[Fact]
	public void ATrackedTransformTurnsItsPivotOffsetByItsRotation()
	{
		Transform target = new GameObject("Target").transform;
		target.position = new Vector3(10f, 0f, 0f);
		TrackActiveTransform follower = new GameObject("Follower").AddComponent<TrackActiveTransform>();
		follower.targetTransforms = new[] { target };
		follower.trackRotationPivotTransform = new GameObject("Pivot").transform;
		follower.trackRotationPivotTransform.position = new Vector3(1f, 0f, 0f);
		follower.rotationOffset = new Vector3(0f, 0f, 90f);
		Host.Frames(1);
		Assert.Equal(10f, follower.transform.position.x, 3);
		// The expected (10, −1) is the target (10, 0) minus the pivot's (1, 0) turned 90° about z
		// into (0, 1).
		Assert.Equal(-1f, follower.transform.position.y, 3);
	}

	[Fact]
	public void RemovingAnItemNotInAnArrayLeavesTheArray()
	{
		// Removing 3, which the array does not hold, gives back an array equal to { 1, 2 }.
		Assert.Equal(new[] { 1, 2 }, new[] { 1, 2 }.Remove(3));
	}
}
