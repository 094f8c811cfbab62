// Stand-in for the 2D Toolkit plug-in (tk2dSystem): the chosen asset platform, a plain string.
public static class tk2dSystem
{
	/// <summary>"1x", "2x", ...; empty until the game chooses one.</summary>
	public static string CurrentPlatform { get; set; } = "";
}
