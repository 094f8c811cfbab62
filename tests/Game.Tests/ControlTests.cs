/*
 * Drives scenes as a child would and checks what the controls did: tests start a scene with
 * Host.Start, feed steps through Run or hand-built touch frames through Input.QueueFrame and
 * Host.Frames, then assert on the scene, the profile or named objects. Fly and Finger set up the
 * touch tests.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The controls (issues 17, 22): a button acts once on release, a swipe from anywhere steers the carpet,
/// each touch ends however it is lost, typed names and panels keep what the child did.
/// </summary>
public class ControlTests : JobTest
{
	[Fact]
	public void J2_ANavigationButtonActsOnceSoBackReturnsToTheTitle()
	{
		Host.Start("TitleScene");
		Run("wait 1", "tap LanguageButton", "wait 1", "key Escape", "wait 1");
		Assert.Equal("TitleScene", Scene);
	}

	[Fact]
	public void J15_ASwipeStartedOverACoinSteersByTheFingersMove()
	{
		ProfileManager.CreateNewProfile(0, "Ann");
		ProfileManager.ActiveProfile.IsFlyingGameFirstPlay = false;
		Host.Start("MarketScene");
		// Precondition: the collider under the screen centre belongs to a spawned coin.
		Assert.Equal("Coin(Clone)", Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f))).name);
		Transform player = Object.FindObjectOfType<PlayerController>().transform;
		float y = player.position.y;
		Run("drag - 0 -200", "wait 0.5");
		Assert.True(player.position.y < y - 0.5f);
	}

	/// <summary>
	/// Same setup as EventTests.Play with firstFlight false, but without its one-second wait.
	/// </summary>
	static TouchController Fly()
	{
		ProfileManager.CreateNewProfile(0, "Ann");
		ProfileManager.ActiveProfile.IsFlyingGameFirstPlay = false;
		Host.Start("MarketScene");
		return Object.FindObjectOfType<TouchController>();
	}

	static Touch Finger(int id, Vector3 position, TouchPhase phase)
	{
		return new Touch { fingerId = id, position = position, phase = phase };
	}

	[Fact]
	public void J15_ATouchLiftedOverThePauseButtonOrWhileTouchIsOffLeavesTheNextSwipeItsBegin()
	{
		TouchController touch = Fly();
		int downs = 0;
		touch.defaultTouchDownHandler += t => downs++;
		Vector3 pause = Host.ScreenPoint(GameObject.Find("PauseButton"));
		// Four lost touches: from the carpet and from the sky, each either lifted over PauseButton
		// or begun and ended while the controller was disabled, so it never saw the Ended phase.
		foreach (bool offOnLift in new[] { false, true })
		{
			// From the carpet, which takes the touch, and from the sky, which the default handler gets.
			foreach (Vector3 from in new[] { Host.ScreenPoint(GameObject.Find("Player")), new Vector3(Screen.width / 2f, Screen.height / 2f, 0f) })
			{
				if (offOnLift)
				{
					Input.QueueFrame(Finger(0, from, TouchPhase.Began));
					Host.Frames(1);
					touch.enabled = false;
					Input.QueueFrame(Finger(0, from, TouchPhase.Ended));
					Host.Frames(1);
					touch.enabled = true;
				}
				else
				{
					Host.Drag(from, pause.x - from.x, pause.y - from.y);
				}
				// Only the swipe after the lost touch is counted, and it must raise the default
				// down handler exactly once.
				downs = 0;
				Run("drag - 0 -200");
				Assert.Equal(1, downs);
			}
		}
	}

	[Fact]
	public void J15_OnlyTheFingerThatTheDefaultHandlerSawDownCallsItsUp()
	{
		TouchController touch = Fly();
		List<int> ups = new List<int>();
		touch.defaultTouchUpHandler += t => ups.Add(t.fingerId);
		Vector3 sky = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f), carpet = Host.ScreenPoint(GameObject.Find("Player"));
		// Finger 0 goes down on the sky, finger 1 begins and ends on the carpet meanwhile, then
		// finger 0 lifts; the carpet took finger 1, so only 0 may reach the up handler.
		Input.QueueFrame(Finger(0, sky, TouchPhase.Began));
		Input.QueueFrame(Finger(0, sky, TouchPhase.Stationary), Finger(1, carpet, TouchPhase.Began));
		Input.QueueFrame(Finger(0, sky, TouchPhase.Stationary), Finger(1, carpet, TouchPhase.Ended));
		Input.QueueFrame(Finger(0, sky, TouchPhase.Ended));
		Host.Frames(5);
		Assert.Equal(new[] { 0 }, ups);
	}

	[Fact]
	public void J3_ALanguageTappedSoonAfterBackKeepsItsDownloadPanel()
	{
		Host.Start("LanguageSelectScene");
		Run("wait 1", "tap Language_de", "wait 3", "key Escape", "wait 1.5", "tap Language_nl", "wait 3");
		Assert.NotNull(GameObject.Find("DownloadText"));
	}

	[Fact]
	public void J5_ABackspaceThatTheKeyboardAlreadyTookRemovesOneLetter()
	{
		Host.Start("ProfileSelectScene");
		Run("wait 1", "tap ProfileSlot0", "wait 1.5");
		// The open keyboard's text as the child types, before done.
		TouchScreenKeyboard keyboard = (TouchScreenKeyboard)typeof(TouchScreenKeyboard).GetField("open", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		keyboard.text = "Ann";
		Run("wait 0.5");
		// The keyboard has already cut Ann to An when Backspace arrives, so the name must stay An,
		// not drop to A.
		keyboard.text = "An";
		Run("key Backspace", "tap DoneButton", "wait 2");
		Assert.Equal("An", ProfileManager.ActiveProfile.Name);
	}

	[Fact]
	public void J8_ATextWithNoStringIdKeepsItsTextAndAWordTooWideForAnyFontBreaksAtTheSmallest()
	{
		Host.Start("PrivacyScene");
		GameObject sign = new GameObject("Sign");
		TextMesh text = sign.AddComponent<TextMesh>();
		text.text = "Abracadabra";
		text.fontSize = 10;
		// As the inspector leaves a helper that only wraps its text.
		Scenes.Set(sign.AddComponent<TextMeshHelper>(), "stringId", "", "maxWidth", 0.01f, "preventMidWordBreaks", true);
		Run("wait 0.1");
		// Newlines are dropped before comparing, so a break inside the word passes if every letter
		// survives; the size must fall from 10 to 2.
		Assert.Equal("Abracadabra", text.text.Replace(System.Environment.NewLine, ""));
		Assert.Equal(2, text.fontSize);
	}

	[Fact]
	public void J22_AnAnimatedTransitionInScaledTimePausesAtItsMidpointAndGoesOut()
	{
		Host.Start("LoadingTestScene1");
		GameObject wipe = new GameObject("Wipe");
		AnimatedTransitionController transition = wipe.AddComponent<AnimatedTransitionController>();
		Animation animation = wipe.GetComponent<Animation>();
		// A clip built here, one second long with no events, so the midpoint event is sent by
		// hand.
		animation.clip = new AnimationClip { name = "Wipe", length = 1f };
		transition.TransitionIn();
		Run("wait 0.5");
		// The clip's event at its middle.
		wipe.SendMessage("OnTransitionMidpoint");
		Run("wait 1");
		// 1.5 s into a 1 s clip it still plays, held at its midpoint until TransitionOut.
		Assert.True(animation.isPlaying);
		transition.TransitionOut();
		Run("wait 1");
		Assert.False(animation.isPlaying);
	}
}
