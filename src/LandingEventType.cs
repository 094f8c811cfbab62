/// <summary>
/// The kind of landing event; each LandingEvent subclass sets its own in Awake.
/// </summary>
public enum LandingEventType
{
	Chest,
	Blockage
}
