using UnityEngine;
using Xunit;

/// <summary>
/// The controls (issue 17): a button acts once on release, a swipe from anywhere steers the carpet.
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
		Assert.Equal("Coin(Clone)", Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f))).name);
		Transform player = Object.FindObjectOfType<PlayerController>().transform;
		float y = player.position.y;
		Run("drag - 0 -200", "wait 0.5");
		Assert.True(player.position.y < y - 0.5f);
	}
}
