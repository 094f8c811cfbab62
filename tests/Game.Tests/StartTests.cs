/*
 * Checks the splash screen's permission outcome and the AudioManager. GAME_DEVICE_PERMISSIONS set
 * to "deny" makes the host refuse permissions, and the audio test builds a manager by hand in a
 * running scene.
 */
using System;
using UnityEngine;
using Xunit;

public class StartTests : JobTest
{
	[Fact]
	public void J1_GrantedPermissionsLoadTheTitle()
	{
		Host.Start("SplashScene");
		Run("wait 1");
		Assert.Equal("TitleScene", Scene);
		Assert.NotNull(GameObject.Find("PlayButton"));
		Assert.False(Engine.QuitRequested);
	}

	[Fact]
	public void J1_DeniedPermissionsCloseTheApplication()
	{
		Environment.SetEnvironmentVariable("GAME_DEVICE_PERMISSIONS", "deny");
		Host.Start("SplashScene");
		Run("wait 1");
		// Denial asks the engine to quit and never leaves the splash scene.
		Assert.True(Engine.QuitRequested);
		Assert.Equal("SplashScene", Scene);
	}

	[Fact]
	public void AnAudioManagerAtTheSceneRootPlaysAndUnpausingDoesNotRestartTheClip()
	{
		Host.Start("CreditsScene");
		// A manager created at the scene root becomes AudioManager.Instance, and its clip is added
		// by hand.
		AudioManager manager = new GameObject("AudioManager").AddComponent<AudioManager>();
		Assert.Same(manager, AudioManager.Instance);
		manager.sceneAudio.Add(new AudioClipDef { name = "music", channel = "music", clip = Resources.Load<AudioClip>("Audio/music") });
		AudioManager.Play("music");
		Run("wait 1");
		// Unpausing the music01 queue must not log the clip a second time.
		GameObject.Find("music01").GetComponent<AudioQueueManager>().Paused = false;
		Run("wait 1");
		Assert.Single(log, l => l == "sound: music");
		// A clip the manager does not have plays nothing between loads.
		AudioManager.PlayBetweenLoad("no_such_clip");
		Assert.Null(GameObject.Find("no_such_clip"));
	}
}
