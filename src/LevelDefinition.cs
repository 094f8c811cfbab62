/*
 * Serializable level layout: chest counts plus the ordered segment definitions to build.
 */
using UnityEngine;

[System.Serializable]
public class LevelDefinition
{
    public string name;
    public int chestCount;
    public int chestsBeforeBlockage;
    public LevelSegmentDefinition[] segmentDefinitions;

    public LevelDefinition ()
	{
	}
}
