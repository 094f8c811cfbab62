/*
 * Asset listing component records; a slot's component index selects an entry here.
 */
using UnityEngine;

[System.Serializable]
public class LevelEditorData : ScriptableObject
{
    public LevelComponentData[] componentData;
}
