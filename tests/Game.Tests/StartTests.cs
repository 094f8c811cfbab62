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
		Assert.True(Engine.QuitRequested);
		Assert.Equal("SplashScene", Scene);
	}
}
