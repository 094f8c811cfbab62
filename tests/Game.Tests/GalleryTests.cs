using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// J21: the prize gallery, opened from GalleryScene on a profile made through ProfileManager/UserProfile.
/// </summary>
public class GalleryTests : JobTest
{
	static void Open(int puzzleId, bool firstPlay = false, bool allComplete = false)
	{
		ProfileManager.CreateNewProfile(0, "Ann");
		ProfileManager.ActiveProfile.PuzzleId = puzzleId;
		ProfileManager.ActiveProfile.IsPrizeGalleryFirstPlay = firstPlay;
		ProfileManager.ActiveProfile.HasCompletedAllPuzzleBoxes = allComplete;
		Host.Start("GalleryScene");
		Host.Frames(2);
	}

	static PrizeGalleryMenuOption Prize(int index)
	{
		return Object.FindObjectOfType<PrizeGalleryMenu>().GetMenuOptionByPrizeIndex(index);
	}

	/// <summary>
	/// The sprite names of the prizes on show.
	/// </summary>
	static string[] Shown()
	{
		return Object.FindObjectsOfType<PrizeGalleryMenuOption>().Select(o => o.transform.Find("Item").gameObject)
			.Where(i => i.activeSelf).Select(i => i.GetComponent<tk2dSprite>().CurrentSprite.name).OrderBy(n => n).ToArray();
	}

	static string[] Won(int count)
	{
		return Enumerable.Range(0, count).Select(PrizeOrder.GetPrizeSpriteName).OrderBy(n => n).ToArray();
	}

	/// <summary>
	/// A finger down on the object, moved dx screen pixels (none for a tap), and lifted.
	/// </summary>
	static void Press(Component target, float dx = 0f)
	{
		Host.Drag(Host.ScreenPoint(target.gameObject), dx, 0f);
	}

	static Transform Large
	{
		get { return GameObject.Find("LargePrizePosition").transform; }
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", was " + actual);
	}

	static float GlowAlpha
	{
		get { return GameObject.Find("Glow").GetComponent<tk2dSprite>().color.a; }
	}

	[Fact]
	public void J21_WonPrizesDriftAndEnlargeOnATapAndARevealedPrizeMovesToItsPlace()
	{
		Open(2, firstPlay: true);
		Assert.Equal(Won(2), Shown());
		Assert.Contains("sound: music", log);
		Assert.Contains("sound: entry_first_play", log);
		Assert.False(UserProfile.GetProfileData(0).IsPrizeGalleryFirstPlay);
		// The newest prize sits left of centre in its row, and is brought to the centre on the gold pillow.
		PrizeGalleryMenuOption newest = Prize(1);
		Assert.Equal("ss_galleryPillow_gold", newest.pillowSprite.CurrentSprite.name);
		Assert.InRange(newest.transform.position.x, -0.1f, 0.1f);
		Run("wait 1");
		Assert.InRange(newest.transform.position.x, 0.9f, 1.1f);

		Press(newest);
		Assert.Contains("sound: select_prize_sfx", log);
		Run("wait 2");
		Near(Large.position, newest.transform.position);
		Near(Large.localScale, newest.transform.localScale);
		Assert.Equal(1f, GlowAlpha);
		Run("tap -", "wait 2");
		Assert.Contains("sound: dismiss_prize_sfx", log);
		Assert.Equal(0f, GlowAlpha);
		Near(Vector3.one, newest.transform.localScale);
		float x = newest.transform.position.x;
		Run("wait 1");
		Assert.True(newest.transform.position.x > x + 0.9f);
		Run("key Escape");
		Assert.Equal("HubScene", Scene);

		// The puzzle box solves puzzle 2 and asks for the reveal of prize 2, whose option is right of centre.
		string[] shapes = { "rectangle", "square", "square", "trapezoid", "triangle" };
		PuzzleTests.Open(2, false, shapes);
		foreach (string shape in shapes)
		{
			PuzzleTests.Place(shape);
		}
		for (int i = 0; i < 900 && Scene != "GalleryScene"; i++)
		{
			Host.Frames(1);
		}
		log.Clear();
		Host.Frames(2);
		PrizeGalleryMenuOption revealed = Prize(2);
		Assert.Equal(Won(3), Shown());
		Near(Large.position, revealed.transform.position);
		Assert.Null(GameObject.Find("HomeButton"));
		// Touch is off: a tap on another won prize does not enlarge it.
		Press(Prize(0));
		Run("wait 1");
		Assert.DoesNotContain("sound: select_prize_sfx", log);
		Assert.DoesNotContain(log, l => l.StartsWith("sound: entry"));
		Run("wait 1.1");
		Assert.False(GallerySceneController.isPlacingRevealedPrize);
		Assert.Equal(-1, GallerySceneController.revealPrizeIndex);
		Assert.Equal(-1, ApplicationModel.currentLevelID);
		Assert.Contains("sound: entry_group", log);
		Near(Vector3.one, revealed.transform.localScale);
		Assert.InRange(revealed.transform.position.x, -0.3f, 0.3f);
		Assert.Equal("ss_galleryPillow_gold", revealed.pillowSprite.CurrentSprite.name);
		// Back on its pillow: in its slot's plane, bobbing down from the slot.
		Assert.Equal(0f, revealed.transform.localPosition.z);
		Assert.InRange(revealed.transform.localPosition.y, -1f, 0f);
		Run("tap HomeButton", "wait 1");
		Assert.Equal("HubScene", Scene);
		Assert.DoesNotContain(log, l => l.StartsWith("[exception]"));
	}

	[Fact]
	public void TheWonPrizesAreThoseBeforeThePuzzleIdOrAllOnceEveryBoxIsComplete()
	{
		Open(3);
		Assert.Equal(Won(3), Shown());
		Assert.Contains("sound: entry_group", log);
		// A replay after the last box sets PuzzleId to a random puzzle; every prize stays on show.
		Open(1, allComplete: true);
		Assert.Equal(Won(PuzzleJewelHelper.GetPuzzleDefCount()), Shown());
		Assert.Contains("sound: entry_game_complete_group", log);
	}

	[Fact]
	public void ADragOnAPrizeScrollsTheWrappingRowsAndDoesNotEnlargeIt()
	{
		Open(3);
		PrizeGalleryMenuOption newest = Prize(2);
		float x = newest.transform.position.x;
		// Further than a tenth of the screen height, twice: far more than a row's length.
		Press(newest, -600f);
		Press(newest, -600f);
		Assert.Contains("sound: start_drag_sfx", log);
		Assert.Contains("sound: release_drag_sfx", log);
		Assert.DoesNotContain("sound: select_prize_sfx", log);
		Run("wait 0.5");
		Assert.NotEqual(Large.position, newest.transform.position);
		Assert.True(newest.transform.position.x < x - 1f);
		foreach (var row in Object.FindObjectsOfType<MenuSlot>().GroupBy(s => s.rowNumber))
		{
			float[] xs = row.Select(s => s.transform.position.x).OrderBy(v => v).ToArray();
			Assert.All(xs.Skip(1).Zip(xs, (b, a) => b - a), gap => Assert.InRange(gap, 2.99f, 3.01f));
			Assert.True(xs.First() < -5f && xs.Last() > 5f, "row " + row.Key + " still crosses the screen");
		}
	}

	[Fact]
	public void ATapWhileAPrizeIsScalingIsIgnored()
	{
		Open(3);
		PrizeGalleryMenuOption first = Prize(2);
		PrizeGalleryMenuOption second = Prize(0);
		Press(first);
		Vector3 secondPlace = second.transform.position;
		Run("wait 0.3");
		Press(second);
		Run("wait 0.9");
		Near(Large.position, first.transform.position);
		Assert.Equal(secondPlace.x, second.transform.position.x);
		Near(Vector3.one, second.transform.localScale);
		// The glow is still fading in: a tap now neither shrinks the prize nor enlarges another.
		Press(second);
		Run("wait 0.5");
		Assert.Equal(1, log.Count(l => l == "sound: select_prize_sfx"));
		Assert.DoesNotContain("sound: dismiss_prize_sfx", log);
		Near(Large.position, first.transform.position);
	}
}
