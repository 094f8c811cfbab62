/*
 * Static level IDs and the chosen level name, shared between scenes; currentLevelID starts at -1.
 */
using UnityEngine;

public class ApplicationModel
{
    public static int previousLevelID;
    public static int currentLevelID = -1;

    public static string levelName = string.Empty;
}
