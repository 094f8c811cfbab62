/*
 * Tests for the puzzle box scene. Open makes profile 0 on a puzzle, gives it jewels by shape,
 * loads PuzzleBoxScene and waits 2 s. Place finds that shape's jewel still in a dock slot and
 * drags it onto a free, non-static puzzle slot of the same shape. Checks read the "sound: " log
 * lines, the profile's PuzzleId and collected jewels, and the scene that follows a solved box.
 * Open and Place are internal so GalleryTests can solve a box on the way to the gallery.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// J20: the puzzle box, played from PuzzleBoxScene with a profile and its collected jewels made
/// through GameData/UserProfile.
/// </summary>
public class PuzzleTests : JobTest
{
	static JewelType Type(string shape)
	{
		// First throws when no jewel type has the shape, so a misspelt shape fails at setup.
		return PuzzleJewelHelper.GetJewelCollection().jewels.First(j => j.shape == shape);
	}

	/// <summary>
	/// A profile on the given puzzle holding the given jewels, then the scene opened on it.
	/// </summary>
	internal static void Open(int puzzleId, bool firstPlay, params string[] shapes)
	{
		ProfileManager.CreateNewProfile(0, "Ann");
		ProfileManager.ActiveProfile.PuzzleId = puzzleId;
		ProfileManager.ActiveProfile.IsJewelBoxGameFirstPlay = firstPlay;
		// Each shape entry maps to one JewelType, duplicates included, as in the two "square"
		// entries GalleryTests passes.
		ProfileManager.ActiveProfile.CollectJewels(shapes.Select(Type).ToArray());
		Host.Start("PuzzleBoxScene");
		Run("wait 2");
	}

	static PuzzleJewel DockJewel(string shape)
	{
		// A jewel counts as docked only while its parent has a JewelDockSlot, so a jewel already
		// placed in a puzzle slot is never picked again.
		return Object.FindObjectsOfType<PuzzleJewel>().First(j => j.jewelType.shape == shape && j.transform.parent.GetComponent<JewelDockSlot>() != null);
	}

	static JewelPuzzleSlot Slot(string shape, bool isStatic = false)
	{
		// Filtering on isStaticJewel and !isHoldingJewel makes Place aim at an empty slot of the
		// right kind; First throws if none is left.
		return Object.FindObjectsOfType<JewelPuzzleSlot>().First(s => s.jewelType.shape == shape && s.isStaticJewel == isStatic && !s.isHoldingJewel);
	}

	/// <summary>
	/// A finger down on the jewel, moved in ten steps to the world point, and lifted.
	/// </summary>
	static void Drag(PuzzleJewel jewel, Vector3 world)
	{
		Vector3 from = Host.ScreenPoint(jewel.gameObject);
		Vector3 to = Camera.main.WorldToScreenPoint(world);
		// The target is projected through Camera.main, and the drag is the screen difference
		// between it and the jewel's own screen point.
		Host.Drag(from, to.x - from.x, to.y - from.y);
		// The second after each drop gives the jewel time to settle in its slot or slide back.
		Run("wait 1");
	}

	internal static void Place(string shape)
	{
		Drag(DockJewel(shape), Slot(shape).transform.position);
	}

	[Fact]
	public void J20_PlacingEveryJewelRevealsThePrizeAndOpensTheGalleryOnTheNextPuzzle()
	{
		Open(0, true, "circle", "triangle", "square");
		Assert.Equal(3, Object.FindObjectsOfType<JewelPuzzleSlot>().Length);
		Assert.Contains("sound: tutorial_1", log);
		Place("circle");
		Place("triangle");
		Place("square");
		// Puzzle 0 with three jewels has three slots. Three correct drops advance PuzzleId from 0
		// to 1 and empty the collected jewels.
		Assert.Equal(3, log.Count(l => l == "sound: correct_slot_sfx"));
		Assert.Equal(1, ProfileManager.ActiveProfile.PuzzleId);
		Assert.Empty(ProfileManager.ActiveProfile.GetCollectedJewels());
		// Puzzle 0 is a tutorial box, so its completion has the tutorial's audio.
		Assert.Contains("sound: tutorial_complete", log);
		Run("wait 4");
		// After 4 s the prize shown is prize 0; after 6 more the gallery is loaded and logs that
		// it centres on index 0.
		Assert.Equal(PrizeOrder.GetPrizeSpriteName(0), GameObject.Find("Prize").GetComponent<tk2dSprite>().CurrentSprite.name);
		Run("wait 6");
		Assert.Equal("GalleryScene", Scene);
		Assert.Contains("[log] Centre on prize with index: 0", log);
		Assert.False(ProfileManager.ActiveProfile.HasCompletedAllPuzzleBoxes);
	}

	[Fact]
	public void JewelDroppedOnASlotOfAnotherTypeSlidesBack()
	{
		// Puzzle 2 has no tutorial pulse moving the dock, and a slot without an outline.
		Open(2, false, "rectangle");
		PuzzleJewel rectangle = DockJewel("rectangle");
		Vector3 rest = rectangle.transform.position;
		Drag(rectangle, Slot("trapezoid").transform.position);
		// A drop on a slot of another type returns the jewel exactly to its rest position and
		// leaves it docked.
		Assert.Equal(rest, rectangle.transform.position);
		Assert.NotNull(rectangle.transform.parent.GetComponent<JewelDockSlot>());
		Assert.False(Slot("trapezoid").isHoldingJewel);
		Assert.Contains("sound: feedback_incorrect_2", log);
		// A drop at the world origin gives the feedback line for slots without outlines.
		Drag(rectangle, Vector3.zero);
		Assert.Contains("sound: feedback_incorrect_no_outlines", log);
		Assert.DoesNotContain("sound: correct_slot_sfx", log);
	}

	[Fact]
	public void StaticSlotTakesNoJewelButItsTwinDoes()
	{
		Open(1, false, "circle");
		// The static circle slot takes no jewel. The same docked jewel then fills the twin slot,
		// but one jewel does not finish puzzle 1, so PuzzleId stays at 1.
		Drag(DockJewel("circle"), Slot("circle", true).transform.position);
		Assert.DoesNotContain("sound: correct_slot_sfx", log);
		Drag(DockJewel("circle"), Slot("circle").transform.position);
		Assert.Contains("sound: correct_slot_sfx", log);
		Assert.Equal(1, ProfileManager.ActiveProfile.PuzzleId);
	}

	[Fact]
	public void JewelsTheProfileHasNotCollectedLeaveEmptyDockSlots()
	{
		Open(1, false, "hexagon", "oval");
		// Puzzle 1's dock has four slots while the profile holds two jewels, so two slots stay
		// empty.
		Assert.Equal(4, Object.FindObjectsOfType<JewelDockSlot>().Length);
		Assert.Equal(new[] { "hexagon", "oval" }, Object.FindObjectsOfType<PuzzleJewel>().Select(j => j.jewelType.shape).OrderBy(s => s));
		Assert.Equal(2, Object.FindObjectsOfType<JewelDockSlot>().Count(s => !s.isHoldingJewel));
	}

	[Fact]
	public void AJewelPayoffCompletesAgainWhenTheDockHoldsNoJewel()
	{
		Open(1, false, "hexagon");
		JewelDock dock = Object.FindObjectOfType<JewelDock>();
		int payoffs = 0;
		dock.PrepareJewelPayOff();
		dock.PlayJewelPayOff(() => payoffs++);
		Run("wait 1");
		// The payoff's callback runs while a jewel is still docked, and again once the placed
		// hexagon leaves the dock empty, so the count goes from 1 to 2.
		Assert.Equal(1, payoffs);
		Place("hexagon");
		dock.PrepareJewelPayOff();
		dock.PlayJewelPayOff(() => payoffs++);
		Run("wait 1");
		Assert.Equal(2, payoffs);
	}

	[Fact]
	public void TheLastPuzzleSavesThatEveryBoxIsComplete()
	{
		string[] shapes = { "hexagon", "oval", "pentagon", "circle", "rectangle", "trapezoid" };
		Open(3, false, shapes);
		foreach (string shape in shapes)
		{
			Place(shape);
		}
		// Slots without outlines pick the first-time line of the group, and only that one.
		Assert.Contains("sound: return_no_outlines_first", log);
		Assert.DoesNotContain("sound: return_no_outlines", log);
		// Solving puzzle 3 moves PuzzleId to 4; the completion flag and the gallery follow within
		// 10 s.
		Assert.Equal(4, ProfileManager.ActiveProfile.PuzzleId);
		Run("wait 10");
		Assert.True(ProfileManager.ActiveProfile.HasCompletedAllPuzzleBoxes);
		Assert.Contains("sound: game_complete_group", log);
		Assert.Equal("GalleryScene", Scene);

		// With the id past the last puzzle, the box replays the last one and reveals its prize again.
		ProfileManager.ActiveProfile.CollectJewels(shapes.Select(Type).ToArray());
		Host.Start("PuzzleBoxScene");
		Run("wait 2");
		foreach (string shape in shapes)
		{
			Place(shape);
		}
		Run("wait 4");
		Assert.Equal(PrizeOrder.GetPrizeSpriteName(3), GameObject.Find("Prize").GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.Equal(4, ProfileManager.ActiveProfile.PuzzleId);
	}

	[Fact]
	public void BackAnsweredNoStaysAndYesClearsTheJewelsForTheHub()
	{
		Open(0, false, "circle", "square");
		// Back opens a question. "no" keeps the scene and both jewels; "yes" goes to the hub and
		// empties the collected jewels.
		Run("key Escape", "answer no", "wait 1");
		Assert.Equal("PuzzleBoxScene", Scene);
		Assert.Equal(2, ProfileManager.ActiveProfile.GetCollectedJewels().Count);
		Run("key Escape", "answer yes", "wait 1");
		Assert.Equal("HubScene", Scene);
		Assert.Empty(ProfileManager.ActiveProfile.GetCollectedJewels());
	}
}
