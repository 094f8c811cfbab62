using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The hub (issue 9): J7 play from the profile screen, J11 arrival and first-visit intro, J12 spinning the
/// carousel, J13 picking a level, J14 the gallery, and the rules they rest on.
/// </summary>
public class HubTests : JobTest
{
	/// <summary>
	/// Enters the hub with a profile saved by an earlier run: on its first visit or a later one,
	/// with or without a finished level.
	/// </summary>
	static void Hub(bool firstVisit, bool flown)
	{
		ProfileManager.CreateNewProfile(0, "Ann");
		ProfileManager.ActiveProfile.IsHubSceneFirstPlay = firstVisit;
		ProfileManager.ActiveProfile.IsFlyingGameFirstPlay = !flown;
		Host.Start("HubScene");
	}

	static CircularMenuDisplayHandler Menu
	{
		get { return Object.FindObjectOfType<CircularMenuDisplayHandler>(); }
	}

	static TouchController Touch
	{
		get { return Object.FindObjectOfType<TouchController>(); }
	}

	static bool Shown(string name)
	{
		return GameObject.Find(name) != null;
	}

	/// <summary>
	/// The options on the ring from left to right, by level name, and the one in front.
	/// </summary>
	static string[] Ring()
	{
		int front = Menu.GetCurrentSlotIndex();
		return Menu.menuSlots.Where(s => s.transform.childCount > 0).OrderBy(s => (s.slotNumber - front + 36) % 24)
			.Select(s => s.transform.GetChild(0).GetComponent<LevelMenuOption>().levelName).ToArray();
	}

	static LevelMenuOption Front
	{
		get { return Menu.menuSlots[Menu.GetCurrentSlotIndex()].GetComponentInChildren<LevelMenuOption>(); }
	}

	string LastFocusSound()
	{
		string[] focus = { "sound: palace", "sound: market", "sound: beach", "sound: stargarden" };
		return log.Last(l => focus.Contains(l)).Substring(7);
	}

	void NoExceptions()
	{
		Assert.DoesNotContain(log, l => l.StartsWith("[exception]"));
	}

	[Fact]
	public void J7_PlayOnTheProfileScreenLoadsTheHubThroughTheLoadingScene()
	{
		new UserProfile(1, "Mia");
		Host.Start("ProfileSelectScene");
		Run("wait 1", "tap ProfileSlot1", "wait 1", "tap PlayButton", "wait 2");
		Assert.Equal("HubScene", Scene);
		Assert.True(log.IndexOf("scene loaded: DefaultLoadingScene") < log.IndexOf("scene loaded: HubScene"));
		Assert.Equal("Mia", ProfileManager.ActiveProfile.Name);
		Assert.Contains("sound: music", log);
		NoExceptions();
	}

	[Fact]
	public void J11_FirstVisitPlaysTheIntroThatBringsInTheMenu()
	{
		Hub(firstVisit: true, flown: false);
		Run("wait 0.2");
		Assert.Contains("sound: music", log);
		Assert.DoesNotContain("sound: entry", log);
		Assert.False(Touch.touchEnabled);
		Assert.False(Shown("MenuHolder") || Shown("GalleryButton"));
		Run("drag - -300 0");

		// The intro plays from 0.5 s; at its menuAppearFrame the front slots come in one by one, with particles.
		Run("wait 1.6");
		Assert.Contains("sound: entry", log);
		Assert.True(Shown("HubIntro(Clone)") && Shown("Slot0"));
		Assert.False(Shown("Slot23"));
		Run("wait 0.4");
		Assert.True(Shown("Slot1") && Shown("Slot23"));
		Assert.All(Object.FindObjectOfType<HubSceneController>().menuAppearParticles, p => Assert.True(p.IsAlive()));
		Assert.False(Touch.touchEnabled);

		// At the intro's end touch comes back, the menu is still where it was and the visit is saved.
		Run("wait 1.5");
		Assert.False(Shown("HubIntro(Clone)"));
		Assert.True(Touch.touchEnabled);
		Assert.Equal(0f, Menu.transform.localEulerAngles.y);
		Assert.Equal(new[] { "Beach", "StarGarden", "Palace", "Market" }, Ring());
		Assert.False(Shown("GalleryButton"));
		Assert.False(ProfileManager.GetUserProfile(0).IsHubSceneFirstPlay);
		NoExceptions();
	}

	[Fact]
	public void J11_LaterVisitSkipsTheIntroHintsAfterATimeoutAndBackLeaves()
	{
		Hub(firstVisit: false, flown: true);
		Run("wait 0.5");
		Assert.DoesNotContain("sound: entry", log);
		Assert.False(Shown("HubIntro(Clone)"));
		Assert.True(Touch.touchEnabled && Shown("Slot0") && Shown("GalleryButton"));

		// Left alone, the hub names the gallery (the button bobs up) and then the levels (the menu wiggles).
		Run("wait 10");
		Assert.Contains("sound: gallery_timeout", log);
		Assert.True(GameObject.Find("GalleryButton").transform.localScale.x > 1.5f);
		Run("wait 1.2");
		Assert.Contains("sound: pick_level_timeout", log);
		Assert.True(GameObject.Find("MenuHolder").GetComponent<Animation>().IsPlaying("Wiggle"));

		Run("key Escape", "wait 1");
		Assert.Equal("ProfileSelectScene", Scene);
		NoExceptions();
	}

	[Fact]
	public void J12_ADragTurnsTheCarouselWhichSettlesOnTheOptionThatPlaysItsClip()
	{
		Hub(firstVisit: false, flown: false);
		Run("wait 0.5");
		// No level finished yet: the gallery button stays hidden on a later visit too.
		Assert.False(Shown("GalleryButton"));
		Run("drag - 500 0", "wait 3");
		float y = Menu.transform.localEulerAngles.y;
		Assert.True(y > 180f && y < 330f);
		Assert.True(y % 15f < 0.1f || y % 15f > 14.9f);
		Assert.True(Mathf.Abs(Menu.speed) < 0.01f);
		// The option in front sits at the middle of the screen and was the last to play its focus clip.
		Assert.Equal(0f, Front.transform.position.x, 1);
		Assert.Equal(Front.focusAudio, LastFocusSound());
		Assert.Equal(4, Ring().Length);
		NoExceptions();
	}

	[Fact]
	public void J13_TappingTheFrontOptionLoadsItsLevelAndTheHubReturnsToIt()
	{
		Hub(firstVisit: false, flown: false);
		Run("wait 0.5", "drag - -300 0", "wait 3");
		Assert.Equal("Beach", Front.levelName);
		Run("tap Beach(Clone)");
		Assert.Equal("DefaultLoadingScene", Scene);
		Assert.Equal("BeachScene", SceneManager.LevelToLoad);
		Assert.Equal("GameScene", SceneManager.BundleReference);
		Assert.Equal("Beach", ApplicationModel.levelName);
		Assert.Contains(log, l => l.StartsWith("sound: selected_"));
		// The selection sounds live on through the loads.
		Assert.True(Shown("level_select_button_sfx"));
		Assert.Contains(log, l => l.StartsWith("tracking: Omniture state Select Location") && l.Contains("siteSection=Beach"));
		Run("wait 1");
		Assert.Equal("BeachScene", Scene);

		Host.Start("HubScene");
		Assert.Equal("Beach", Front.levelName);
		Assert.Equal(new[] { "Palace", "Market", "Beach", "StarGarden" }, Ring());
		NoExceptions();
	}

	[Fact]
	public void J14_TheGalleryButtonOpensTheGallery()
	{
		Hub(firstVisit: false, flown: true);
		Run("wait 0.5", "tap GalleryButton", "wait 1");
		Assert.Equal("GalleryScene", Scene);
		NoExceptions();
	}

	[Fact]
	public void ADragOnTheFrontOptionBeyondTheThresholdCancelsThePick()
	{
		Hub(firstVisit: false, flown: false);
		Run("wait 0.5", "drag Palace(Clone) -300 0", "wait 3");
		Assert.Equal("HubScene", Scene);
		Assert.True(Touch.enabled);
		Assert.DoesNotContain(log, l => l.StartsWith("sound: selected_"));
		Assert.NotEqual("Palace", Front.levelName);

		// A finger that wobbles less than 5 % of the screen's width still picks.
		Run("drag " + Front.name + " 40 0");
		Assert.Contains(log, l => l.StartsWith("sound: selected_"));
		Assert.Equal("DefaultLoadingScene", Scene);
	}

	[Fact]
	public void APauseMadeBeforeTheBackgroundStaysOnReturnAndOtherwiseTheHubRunsOn()
	{
		Hub(firstVisit: false, flown: true);
		Run("wait 0.5");
		SceneController hub = Object.FindObjectOfType<SceneController>();
		hub.Pause();
		Run("background");
		Assert.True(hub.IsPaused);
		Assert.Equal(0f, Time.timeScale);
		hub.Unpause();
		Run("background");
		Assert.False(hub.IsPaused);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AnOddCountOfOptionsPutsTheFocusedOneInTheMiddle()
	{
		// A fifth option added to the scene's list before the carousel starts.
		ProfileManager.CreateNewProfile(0, "Ann");
		ProfileManager.ActiveProfile.IsHubSceneFirstPlay = false;
		HubSceneController.focusOnIndex = 4;
		Engine.Reset();
		Engine.SceneBuilder = name =>
		{
			Scenes.Build(name);
			GameObject extra = Object.Instantiate(Resources.Load<GameObject>("Hub/Market"));
			extra.GetComponent<LevelMenuOption>().levelName = "Extra";
			Menu.menuOptionPrefabs = Menu.menuOptionPrefabs.Concat(new[] { extra }).ToArray();
		};
		Engine.LoadScene("HubScene");
		Host.Frames(1);
		Assert.Equal("Extra", Front.levelName);
		Assert.Equal(new[] { "Beach", "StarGarden", "Extra", "Palace", "Market" }, Ring());
	}
}
