/*
 * Reports screen visits and game events to the tracking service as named states. Each public
 * method initialises once on demand, builds a dictionary whose keys are suiteName followed by a
 * field name, and sends it with a state name. Zero-based numbers are reported one-based.
 */
using System.Collections.Generic;

/// <summary>
/// Contains methods for tracking use events such as level completion and location selected to the tracking service
/// </summary>
public class TrackingHelper
{
  private const string suiteName = "your_report_suite_id";
  /// <summary>
  /// This static flag is shared by every call, so initialisation happens once per run.
  /// </summary>
  private static bool initialised = false;

  /*
   * Static call to allow initialising of tracking (called so it only happens once)
   */
  public static void Initialise()
  {
    if (!initialised)
    {
      // Initialisation only turns on the service's debug logging.
      Omniture.SetDebugLogging(true);
      initialised = true;
    }
  }

  public static void HomeScreenArrival()
  {
    if (!initialised)
      Initialise();

    var dict = new Dictionary<string, string>();
    dict.Add(suiteName + ".pageName", "Home Screen");
    Omniture.TrackState("Home Screen", dict);
  }

	public static void ProfileCreated(int profileNumber)
	{
    if (!initialised)
      Initialise();

    var dict = new Dictionary<string, string>();
    // For example, profileNumber 0 is reported as "Create Profile 1".
    dict.Add(suiteName + ".profile", "Create Profile " + (profileNumber + 1));
    Omniture.TrackState("Create a Profile", dict);
  }

  public static void LocationSelected(string locationName, int levelNumber)
  {
    if (!initialised)
      Initialise();

    var dict = new Dictionary<string, string>();
    dict.Add(suiteName + ".siteSection", locationName);
    // For example, levelNumber 2 becomes "Level3", with no space.
    dict.Add(suiteName + ".pageName", "Level" + (levelNumber + 1));
    Omniture.TrackState("Select Location", dict);
  }

	public static void LevelCompleted(string locationName, int levelNumber)
	{
    if (!initialised)
      Initialise();

    var dict = new Dictionary<string, string>();
    dict.Add(suiteName + ".siteSection", locationName);
    dict.Add(suiteName + ".levelComplete", "Level" + (levelNumber + 1));
    Omniture.TrackState("Level Completion", dict);
  }

  public static void PrizeUnlocked(string locationName, int prizeNumber)
  {
    if (!initialised)
      Initialise();

    var dict = new Dictionary<string, string>();
    dict.Add(suiteName + ".siteSection", locationName);
    // For example, prizeNumber 4 is reported as "Prize 5".
    dict.Add(suiteName + ".prizeUnlocked", "Prize " + (prizeNumber + 1));
    Omniture.TrackState("Prize Unlocked", dict);
  }

  public static void PrizeScreenArrival()
  {
    if (!initialised)
      Initialise();

    var dict = new Dictionary<string, string>();
    dict.Add(suiteName + ".pageName", "Prize Screen");
    Omniture.TrackState("Prize Screen", dict);
  }
}
