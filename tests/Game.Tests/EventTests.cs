/*
 * Flies generated levels to check the chest, blockage and end-of-level events through what the
 * game shows, logs and saves. Play makes a profile and starts a scene, WaitFor polls in
 * quarter-second steps, ReachChest stores the nearest chest for Shows, and Trace drags along the
 * gesture shape using ShapePoint. PassChest chains these so later tests can fly past chests; Heard
 * searches the shared log.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// J16-J18: the chest, the blockage and the end of a level, reached by flying the generated level of a
/// profile made through ProfileManager.
/// </summary>
public class EventTests : JobTest
{
	/// <summary>
	/// A new profile on its first flight or past it, then the level scene.
	/// </summary>
	static void Play(string scene, bool firstFlight = false)
	{
		ProfileManager.CreateNewProfile(0, "Ann");
		ProfileManager.ActiveProfile.IsFlyingGameFirstPlay = firstFlight;
		Host.Start(scene);
		Run("wait 1");
	}

	/// <summary>
	/// Waits (up to the limit in seconds) until the condition holds.
	/// </summary>
	static bool WaitFor(Func<bool> condition, float limit = 20f)
	{
		// Checked before every wait and once after the loop, so the default 20 s allows 80 waits,
		// 10 s allows 40, and a condition that turns true on the last wait still counts.
		for (float t = 0f; t < limit && !condition(); t += 0.25f)
		{
			Run("wait 0.25");
		}
		return condition();
	}

	/// <summary>
	/// Where the shape's strip reaches the given percentage, on screen: the middle of its edge pairs, by U.
	/// </summary>
	static Vector3 ShapePoint(GestureShape shape, float percent)
	{
		Vector3[] v = shape.completeDrawMesh.vertices;
		Vector2[] uv = shape.completeDrawMesh.uv;
		// Vertices come in pairs across the strip, k and k + 1, with uv.x the fraction along it;
		// starting k at the second pair keeps k - 2 a valid pair.
		int k = 2;
		// Stops at the first pair whose U reaches the percentage, or at the last pair; past the
		// last U, t exceeds 1 and Vector3.Lerp clamps it to the strip's end.
		while (k < v.Length - 2 && uv[k].x * 100f < percent)
		{
			k += 2;
		}
		// Worked case: pairs at U 0.1 and 0.2 with percent 15 give t = (15 - 10) / 10 = 0.5,
		// halfway between the two pairs' midpoints.
		float t = (percent - uv[k - 2].x * 100f) / ((uv[k].x - uv[k - 2].x) * 100f);
		Vector3 local = Vector3.Lerp(v[k - 2] + v[k - 1], v[k] + v[k + 1], t) / 2f;
		return Camera.main.WorldToScreenPoint(shape.displayMesh.transform.TransformPoint(local));
	}

	/// <summary>
	/// Traces the shape as a child would: short drags from the splash along the strip, 3 % of the path at a time.
	/// </summary>
	static void Trace(GestureShape shape)
	{
		// At most 60 drags from TouchSplash to 3 % past the current progress, never beyond 99.5;
		// the loop ends once the shape is complete or destroyed.
		for (int i = 0; i < 60 && shape != null && !shape.isComplete; i++)
		{
			Vector3 from = Host.ScreenPoint(GameObject.Find("TouchSplash"));
			Vector3 to = ShapePoint(shape, Mathf.Min(shape.CurrentPercentage + 3f, 99.5f));
			Host.Drag(from, to.x - from.x, to.y - from.y);
		}
	}

	bool Heard(string sound)
	{
		// Log lines read "sound: " and then the id, so Heard("blockage_group") is not met by a
		// clearblockage_group line.
		return log.Contains("sound: " + sound);
	}

	bool Shows(string part)
	{
		// The named child's own activeSelf; chest must be set by ReachChest first, and a part not
		// found throws.
		return chest.transform.Find(part).gameObject.activeSelf;
	}

	static T Find<T>() where T : UnityEngine.Object
	{
		// Fully qualified because this file also uses System, where Object alone would be
		// ambiguous.
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	GameObject chest;

	GestureShape ReachChest()
	{
		Assert.True(WaitFor(() => Find<GestureShape>() != null));
		float x = GameObject.Find("Player").transform.position.x;
		// The chest nearest the player along x, since a level holds more than one (FlyToTheEnd
		// passes two).
		chest = UnityEngine.Object.FindObjectsOfType<ChestEvent>().OrderBy(c => Mathf.Abs(c.transform.position.x - x)).First().gameObject;
		return Find<GestureShape>();
	}

	/// <summary>
	/// Opens the chest ahead, then steers up over the next segment's pillar once the jewel is in.
	/// </summary>
	void PassChest()
	{
		Trace(ReachChest());
		Run("wait 3", "drag Player 0 600");
	}

	[Fact]
	public void J16_TracingTheShapeOpensTheChestAndTheJewelIsCollected()
	{
		Play("PalaceScene");
		GestureShape shape = ReachChest();
		// Substring(7) drops the seven characters before the track name on the last music line.
		Assert.Equal("treasure_music", log.Last(l => l.Contains("music")).Substring(7));
		Assert.True(Camera.main.orthographicSize < 4f);
		Transform player = GameObject.Find("Player").transform;
		float landed = player.position.x;
		Run("wait 0.5");
		Assert.Equal(landed, player.position.x);
		Vector3 centre = Camera.main.WorldToScreenPoint(shape.transform.position);
		// 960 and 540 are the centre of the 1920 × 1080 Screen defaults, compared to the nearest
		// pixel.
		Assert.Equal(960f, centre.x, 0);
		Assert.Equal(540f, centre.y, 0);
		Assert.True(Heard("chest_nearby_group"));
		Assert.True(Shows("ChestClosed"));
		Trace(shape);
		Run("wait 1");
		Assert.True(shape == null);
		Assert.True(Shows("ChestOpen"));
		Assert.False(Shows("ChestClosed"));
		Assert.NotNull(GameObject.Find("FilledSlot1"));
		JewelType jewel = Find<JewelCollectable>().jewelType;
		Assert.Contains(jewel, ProfileManager.ActiveProfile.SpawnableJewels());
		// The jewel counts once the player reaches it.
		Assert.Empty(Find<GameSceneJewelManager>().collectedJewels);
		Assert.True(Heard("chest_opens_sfx"));
		Assert.True(WaitFor(() => Find<JewelCollectable>() == null, 10f));
		Assert.Equal(new[] { jewel }, Find<GameSceneJewelManager>().collectedJewels);
		Assert.True(Heard("gem_stinger"));
		Assert.True(GameObject.Find("Player").transform.position.x > chest.transform.Find("Gem").position.x);
	}

	[Fact]
	public void J16_ATraceThatSkipsAheadIsNotTaken()
	{
		Play("PalaceScene");
		GestureShape shape = ReachChest();
		Vector3 from = Host.ScreenPoint(GameObject.Find("TouchSplash"));
		// A drag straight to 70 % is refused: progress stays within one allowed step, 0 to
		// maxIncrement, the chest stays shut, and a proper trace afterwards still opens it.
		Vector3 to = ShapePoint(shape, 70f);
		Host.Drag(from, to.x - from.x, to.y - from.y);
		Run("wait 1");
		Assert.InRange(shape.CurrentPercentage, 0f, shape.maxIncrement);
		Assert.False(Shows("ChestOpen"));
		Trace(shape);
		Run("wait 1");
		Assert.True(Shows("ChestOpen"));
	}

	[Fact]
	public void J16_LiftingAbove92PercentCompletesTheTrace()
	{
		Play("PalaceScene");
		GestureShape shape = ReachChest();
		// Drags 4 % ahead, never past 94, until progress passes 92; the trace then sits short of
		// done, between 92 and 99, and the last lift must open the chest.
		for (int i = 0; i < 60 && shape.CurrentPercentage <= 92f; i++)
		{
			Vector3 from = Host.ScreenPoint(GameObject.Find("TouchSplash"));
			Vector3 to = ShapePoint(shape, Mathf.Min(shape.CurrentPercentage + 4f, 94f));
			Host.Drag(from, to.x - from.x, to.y - from.y);
		}
		Assert.InRange(shape.CurrentPercentage, 92f, 99f);
		Run("wait 1");
		Assert.True(Shows("ChestOpen"));
	}

	[Fact]
	public void J17_TappingEveryObstacleClearsTheBlockage()
	{
		Play("BeachScene");
		PassChest();
		Assert.True(WaitFor(() => Heard("blockage_beach_instruction")));
		Assert.True(Heard("blockage_group"));
		Assert.NotNull(GameObject.Find("Interior"));
		Run("tap Obstacle1", "tap Obstacle2", "wait 1.5");
		Assert.Null(GameObject.Find("Obstacle1"));
		Assert.Null(GameObject.Find("Obstacle2"));
		Assert.True(Heard("clearblockage_group"));
		Assert.Null(Find<JewelCollectable>());
		Run("tap Obstacle3", "wait 1.5");
		Assert.NotNull(Find<JewelCollectable>());
		Assert.True(Heard("blockage_opens_sfx"));
		Assert.True(WaitFor(() => Find<JewelCollectable>() == null, 10f));
		Assert.True(Heard("gem_stinger"));
		Run("wait 3");
		Assert.Null(GameObject.Find("Hills"));
		Assert.NotNull(GameObject.Find("Interior"));
	}

	[Fact]
	public void J17_SwipingTheDoorUpClearsTheBlockage()
	{
		Play("PalaceScene");
		PassChest();
		Assert.True(WaitFor(() => Heard("blockage_palace_instruction")));
		Transform door = GameObject.Find("Door").transform;
		float closed = door.position.y;
		// A 200-pixel swipe lifts the door only briefly: a second later it is back at its closed
		// height to two decimals and no jewel shows; a 700-pixel swipe destroys the door and frees
		// the jewel.
		Run("drag Door 0 200");
		Assert.True(door.position.y > closed);
		Run("wait 1");
		Assert.Equal(closed, door.position.y, 2);
		Assert.Null(Find<JewelCollectable>());
		Run("drag Door 0 700", "wait 1");
		Assert.True(door == null);
		Assert.NotNull(Find<JewelCollectable>());
		Assert.True(WaitFor(() => Find<JewelCollectable>() == null, 10f));
		Assert.True(Heard("gem_stinger"));
	}

	[Fact]
	public void J17_ABlockageMetASecondTimeKeepsItsInstructionForTheTimeout()
	{
		Play("PalaceScene");
		PassChest();
		Assert.True(WaitFor(() => Heard("blockage_palace_instruction")));
		ProfileManager.LoadProfileData(0);
		log.Clear();
		Host.Start("PalaceScene");
		Run("wait 1");
		PassChest();
		// Met again, the instruction is not played but held as the temporary timeout trigger,
		// still there a second later, and the profile no longer marks the palace blockage as a
		// first time.
		Assert.True(WaitFor(() => AudioManager.IsUsingTemporaryTimeoutTrigger()));
		Run("wait 1");
		Assert.Equal("blockage_palace_instruction", AudioManager.GetTimeoutTrigger().timeoutAudioID);
		Assert.False(Heard("blockage_palace_instruction"));
		Assert.False(ProfileManager.ActiveProfile.GetBlockageFirstTime("palace"));
	}

	/// <summary>
	/// Flies the Palace level to its end: the chest, the door blockage and the last chest.
	/// </summary>
	void FlyToTheEnd(bool firstFlight)
	{
		Play("PalaceScene", firstFlight);
		if (firstFlight)
		{
			Run("drag Player 0 300");
		}
		PassChest();
		Assert.True(WaitFor(() => Heard("blockage_palace_instruction")));
		Run("drag Door 0 700", "wait 3", "drag Player 0 600");
		PassChest();
		Assert.True(WaitFor(() => GameObject.Find("EndOfLevelOverlay") != null, 40f));
	}

	[Fact]
	public void J18_TheEndOfTheFirstFlightSavesTheJewelsAndShowsTheResults()
	{
		FlyToTheEnd(firstFlight: true);
		Run("wait 0.5");
		JewelType[] won = Find<GameSceneJewelManager>().collectedJewels.ToArray();
		Assert.Equal(PuzzleJewelHelper.GetCurrentPuzzleJewelCount(), won.Length);
		Assert.Equal(won, ProfileManager.ActiveProfile.GetCollectedJewels());
		Assert.Equal(UserProfile.jewelLimit, GameData.DB.Table<CollectedJewelItem>().Count());
		Assert.False(ProfileManager.ActiveProfile.IsFlyingGameFirstPlay);
		Assert.Contains(log, l => l.Contains("Level Completion"));
		Assert.True(Heard("end_stinger"));
		Run("tap JewelryBoxButton", "wait 3");
		Assert.Equal("PuzzleBoxScene", Scene);
	}

	[Fact]
	public void J18_BackOnTheResultsQuitsToTheHubAndPauseIsBlocked()
	{
		FlyToTheEnd(firstFlight: false);
		Run("tap PauseButton");
		Assert.Null(GameObject.Find("PauseMenu"));
		Assert.Equal(1f, Time.timeScale);
		Run("key Escape", "wait 3");
		Assert.Equal("HubScene", Scene);
	}

	[Fact]
	public void J18_JewelsSavedTwiceKeepEveryRowAndTheSixRowPadding()
	{
		ProfileManager.CreateNewProfile(0, "Ann");
		JewelType[] jewels = PuzzleJewelHelper.GetJewelCollection().jewels;
		ProfileManager.ActiveProfile.CollectJewels(new[] { jewels[0], jewels[1] });
		ProfileManager.ActiveProfile.CollectJewels(new[] { jewels[2], jewels[1], jewels[3] });
		ProfileManager.LoadProfileData(0);
		// Worked case: two jewels and then three, jewels[1] in both, reload as five entries in
		// saving order with the duplicate kept, while the table holds six rows.
		Assert.Equal(new[] { jewels[0], jewels[1], jewels[2], jewels[1], jewels[3] }, ProfileManager.ActiveProfile.GetCollectedJewels());
		Assert.Equal(6, GameData.DB.Table<CollectedJewelItem>().Count());
	}

	[Fact]
	public void ALandingMetAtRestArrives()
	{
		Play("PalaceScene");
		// An event holds the player at rest.
		PlayerController player = Find<PlayerController>();
		player.SetEventActive(true);
		Run("wait 0.1");
		bool landed = false;
		player.gameObject.AddComponent<LandingController>().LandAtLocation(player.transform.position + new Vector3(10f, 0f, 0f), () => landed = true);
		Assert.True(WaitFor(() => landed, 10f));
	}
}
