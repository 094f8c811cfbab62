/*
 * One step of a level: a segment category and the prefab index within it.
 */
using UnityEngine;

[System.Serializable]
public class LevelSegmentDefinition
{
    public SegmentCollection type;
    public int index;
}
