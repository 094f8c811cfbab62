/*
 * Tests the title and profile screens against the game's database. Helpers find the four
 * ProfileSelectButton slots by profileSlotId, read their text, sprite and collider state, and
 * fetch a slot's UProfile row from GameData.DB. Saved writes a profile before the scene starts,
 * Start opens the profile screen, and TypeName taps a slot and types into the keyboard. Tests then
 * tap buttons and check the rows, PlayerPrefs keys, shown objects and log lines.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The title and profile screens (issue 6): profiles are rows of the real GameData.sqlite in the
/// test's own persistentDataPath.
/// </summary>
public class ProfileTests : JobTest
{
	/// <summary>
	/// The JewelId that each of a new profile's six jewel rows must hold.
	/// </summary>
	const string Padding = "00000000-0000-0000-0000-000000000000";

	static ProfileSelectButton Slot(int slot)
	{
		// Single throws when no slot, or more than one, has the id.
		return UnityEngine.Object.FindObjectsOfType<ProfileSelectButton>().Single(b => b.profileSlotId == slot);
	}

	static string SlotText(int slot)
	{
		return Slot(slot).GetComponentInChildren<TextMeshController>().Text;
	}

	static string SlotSprite(int slot)
	{
		return Slot(slot).backgroundSprite.spriteName;
	}

	static UProfile Row(int slot)
	{
		// FirstOrDefault gives null for an empty slot, which the delete, cancel and empty-name
		// tests check.
		return GameData.DB.Table<UProfile>().Where(p => p.SlotId == slot).FirstOrDefault();
	}

	static bool Shown(string name)
	{
		// GameObject.Find only finds active objects, so false means the object is inactive or
		// gone.
		return GameObject.Find(name) != null;
	}

	/// <summary>
	/// A profile saved by an earlier run of the game.
	/// </summary>
	static void Saved(int slot, string name)
	{
		// The object is discarded; the tests rely only on the row it leaves in the database.
		new UserProfile(slot, name);
	}

	static void Start()
	{
		Host.Start("ProfileSelectScene");
		Run("wait 1");
	}

	static void TypeName(int slot, string text)
	{
		// The 1.5-second wait lets the slot open the keyboard before the text is typed.
		Run("tap ProfileSlot" + slot, "wait 1.5", "type " + text, "wait 0.5");
	}

	static bool[] SlotColliders()
	{
		// Slots 0 to 3 in order, each true when its collider takes taps.
		return Enumerable.Range(0, 4).Select(i => Slot(i).GetComponent<Collider2D>().enabled).ToArray();
	}

	[Fact]
	public void J2_TitlePlayOpensTheProfilesAndBackReturns()
	{
		Host.Start("TitleScene");
		Run("wait 1", "key Escape", "wait 1");
		Assert.Equal("TitleScene", Scene);
		Run("tap PlayButton", "wait 1");
		Assert.Equal("ProfileSelectScene", Scene);
		Run("key Escape", "wait 1");
		Assert.Equal("TitleScene", Scene);
		// The menu music is logged once across title, profile screen and title again, so it does
		// not restart.
		Assert.Equal(1, log.Count(l => l == "sound: menu_music"));
	}

	[Fact]
	public void J4_TappingAFilledSlotMakesItTheActiveProfile()
	{
		Saved(1, "Mia");
		Start();
		Assert.Equal("Mia", SlotText(1));
		Assert.False(Shown("PlayButton"));
		Run("tap ProfileSlot1", "wait 1");
		// The active profile's Id is checked against the tapped slot number.
		Assert.Equal(1, ProfileManager.ActiveProfile.Id);
		Assert.Equal("Mia", ProfileManager.ActiveProfile.Name);
		Assert.True(Shown("PlayButton") && Shown("DeleteButton"));
		Assert.Equal("ss_ui_profileSelect_selectedbtnbg", SlotSprite(1));
		Assert.Contains("sound: play_timeout", log);
		Assert.DoesNotContain(log, l => l.StartsWith("[exception]"));
	}

	[Fact]
	public void J5_TypingANameAndDoneSavesTheProfile()
	{
		Start();
		TypeName(0, "Ann");
		// The keyboard opens empty, and the other slots hide while a name is typed.
		Assert.Contains("keyboard: open \"\"", log);
		Assert.False(Shown("ProfileSlot1"));
		Run("tap DoneButton", "wait 2");
		UProfile row = Row(0);
		Assert.Equal("Ann", row.Name);
		Assert.True(row.IsHubSceneFirstPlay && row.IsPrizeGalleryFirstPlay);
		// A new profile gets six jewel rows, each holding Padding.
		Assert.Equal(Enumerable.Repeat(Padding, 6), GameData.DB.Table<CollectedJewelItem>().Where(j => j.UProfileId == row.Id).ToList().Select(j => j.JewelId));
		Assert.Equal("Ann", SlotText(0));
		Assert.Equal("ss_ui_profileSelect_selectedbtnbg", SlotSprite(0));
		Assert.Equal(0, ProfileManager.ActiveProfile.Id);
		Assert.True(Shown("ProfileSlot3") && Shown("PlayButton"));
		Assert.DoesNotContain(log, l => l.StartsWith("[exception]"));

		// The next start of the game shows it again.
		Start();
		Assert.Equal("Ann", SlotText(0));
	}

	[Fact]
	public void J6_DeleteAsksAndYesRemovesTheProfile()
	{
		Saved(2, "Max");
		Start();
		// The blockage keys are named after the row's Id, not the slot.
		string key = Row(2).Id + "_BlockageFirstTime_palace";
		// Sets a blockage flag so its key exists; deleting the profile must remove it.
		ProfileManager.GetUserProfile(2).SetBlockageFirstTime("palace", false);
		Assert.True(PlayerPrefs.HasKey(key));
		Run("tap ProfileSlot2", "wait 1", "tap DeleteButton", "wait 1");
		Assert.True(Shown("ConfirmationDialogue"));
		Assert.Contains("sound: delete_confirm", log);
		// No closes the dialogue and keeps both the row and the Play button.
		Run("tap NoButton", "wait 1");
		Assert.False(Shown("ConfirmationDialogue"));
		Assert.NotNull(Row(2));
		Assert.True(Shown("PlayButton"));

		Run("tap DeleteButton", "wait 1", "tap YesButton", "wait 1");
		Assert.Null(Row(2));
		Assert.False(PlayerPrefs.HasKey(key));
		Assert.Equal("", SlotText(2));
		Assert.False(Slot(2).IsProfile);
		Assert.False(Shown("PlayButton"));
		Assert.Contains("sound: yes", log);
	}

	[Fact]
	public void J8_PrivacyOverlayOpensAndClosesByButtonAndBack()
	{
		Start();
		Run("tap PrivacyButton", "wait 1");
		Assert.True(Shown("PrivacyOverlay"));
		Assert.Equal(new[] { false, false, false, false }, SlotColliders());
		Run("tap PrivacyCloseButton", "wait 1");
		Assert.False(Shown("PrivacyOverlay"));
		Assert.Equal(new[] { true, true, true, true }, SlotColliders());
		Run("tap PrivacyButton", "wait 1", "key Escape", "wait 1");
		Assert.False(Shown("PrivacyOverlay"));
		Assert.Equal("ProfileSelectScene", Scene);
	}

	[Fact]
	public void ANameKeepsOnlyLettersCutToTheSlotLength()
	{
		Start();
		// "Alex4andra!" loses its digit and "!" to give "Alexandra", which is then cut to the
		// slot's six letters: "Alexan".
		TypeName(1, "Alex4andra!");
		Assert.Equal("Alexan", SlotText(1));
		Run("tap DoneButton", "wait 2");
		Assert.Equal("Alexan", Row(1).Name);
	}

	[Fact]
	public void AnEmptyNameHidesDoneAndCreatesNothing()
	{
		Start();
		TypeName(0, "1234");
		Assert.False(Shown("DoneButton"));
		// Calls the handler directly, since its button is hidden, to show that it refuses an empty
		// name by itself.
		GameObject.Find("ProfileSelectSceneController").SendMessage("OnDonePressed");
		Run("wait 2");
		Assert.Null(Row(0));
		Assert.False(Slot(0).IsProfile);
		Assert.True(Shown("ProfileSlot3") && Shown("PrivacyButton"));
		Assert.False(Shown("PlayButton"));
	}

	[Fact]
	public void CancelCreatesNothingAndPutsTheSlotBack()
	{
		Start();
		// The slot moves while a name is typed; Cancel must put it back in exactly the same place.
		Vector3 place = Slot(3).transform.position;
		TypeName(3, "Bob");
		Assert.Equal("Bob", SlotText(3));
		Run("tap CancelButton", "wait 2");
		Assert.Null(Row(3));
		Assert.Equal("", SlotText(3));
		Assert.Equal(place, Slot(3).transform.position);
		Assert.Equal("ss_ui_profileSelect_unselectedbtnbg", SlotSprite(3));
		Assert.False(Shown("PlayButton") || Shown("CancelButton"));
	}

	[Fact]
	public void ASecondProfileGoesInAnotherSlot()
	{
		Saved(0, "Ann");
		Start();
		// Selecting the first slot beforehand shows that creating another profile deselects it.
		Run("tap ProfileSlot0", "wait 1");
		TypeName(3, "Zoe");
		Run("tap DoneButton", "wait 2");
		Assert.Equal(new[] { "Ann", "Zoe" }, GameData.DB.Table<UProfile>().OrderBy(p => p.SlotId).ToList().Select(p => p.Name));
		Assert.Equal("Ann", SlotText(0));
		Assert.Equal("ss_ui_profileSelect_unselectedbtnbg", SlotSprite(0));
		Assert.Equal("ss_ui_profileSelect_selectedbtnbg", SlotSprite(3));
		Assert.Equal(3, ProfileManager.ActiveProfile.Id);
	}

	[Fact]
	public void TheSlotsTakeNoTapWhileTheDeleteDialogueIsOpen()
	{
		Saved(1, "Mia");
		Start();
		Run("tap ProfileSlot1", "wait 1", "tap DeleteButton", "wait 1");
		Assert.Equal(new[] { false, false, false, false }, SlotColliders());
		// A tap on an empty slot while the dialogue is open must not open the keyboard.
		Run("tap ProfileSlot0", "wait 1");
		Assert.DoesNotContain(log, l => l.StartsWith("keyboard: open"));
		Run("tap NoButton", "wait 1");
		// The selected filled slot stays off; the others take taps again.
		Assert.Equal(new[] { true, false, true, true }, SlotColliders());
	}

	[Fact]
	public void LowDiskSpaceShowsTheAlertAndCreatesNothing()
	{
		// Reporting only 1000 free bytes makes a tap on an empty slot raise the alert and leave
		// every slot tappable.
		Environment.SetEnvironmentVariable("GAME_DEVICE_FREE_BYTES", "1000");
		Start();
		Run("tap ProfileSlot2", "wait 1.5");
		Assert.Contains(log, l => l.StartsWith("device: alert \"Low Disk Space\""));
		Assert.DoesNotContain(log, l => l.StartsWith("keyboard: open"));
		Assert.Null(Row(2));
		Assert.Equal(new[] { true, true, true, true }, SlotColliders());
	}
}
