/// <summary>
/// What a TutorialEventTrigger tells the TutorialManager: Chest1 plays the first chest line, Destroy
/// ends the tutorial.
/// </summary>
public enum TutorialEventType
{
	Chest1,
	Destroy
}
