/// <summary>
/// How a blockage is cleared. The lower-case name picks the instruction clip, e.g.
/// "blockage_tap_instruction".
/// </summary>
public enum BlockageType
{
	Tap,
	Swipe
}
