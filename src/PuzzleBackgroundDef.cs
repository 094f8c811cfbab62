using UnityEngine;

/// <summary>
/// Puzzle asset data for one side's background: local placement (rotation as Euler angles) and the
/// sprite to show; spriteCollectionPath is read only for tk2d sprites.
/// </summary>
[System.Serializable]
public class PuzzleBackgroundDef
{
	public Vector3 position;
	public Vector3 rotation;
	public Vector3 scale = Vector3.one;
	public string spriteName;
	public string spriteCollectionPath;
}
