using UnityEngine;

/// <summary>
/// Puzzle asset data for one jewel slot: local placement on its door (positive x is the left door),
/// the jewel type id, whether the guide shows, and whether the jewel is already in place.
/// </summary>
[System.Serializable]
public class PuzzleSlotDef
{
	public Vector3 position;
	public Vector3 rotation;
	public Vector3 scale = Vector3.one;
	public string typeId;
	public bool showJewelGuide;
	public bool jewelIsStatic;
}
