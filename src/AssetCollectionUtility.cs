/*
 * Exposes a fixed list of five segment group names through a static read-only property.
 */
using UnityEngine;

public class AssetCollectionUtility
{
    #region Variables

    private static string[] segmentGroupNames = new string[] { "Default", "Start", "End", "Blockage", "Chest" };

    public static string[] SegmentGroupNames { get { return segmentGroupNames; } }

    #endregion
}
