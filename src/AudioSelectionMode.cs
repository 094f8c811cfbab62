/// <summary>
/// How a container picks its next child: Linear takes the first unplayed one, Random any unplayed
/// one.
/// </summary>
public enum AudioSelectionMode
{
	Linear,
	Random
}
