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
}
