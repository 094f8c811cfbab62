using UnityEngine;

/// <summary>
/// One touch or mouse event as TouchController hands it to receivers: screen position, screen
/// movement since the last event, and the finger id (0 for the mouse). Built field by field, so it
/// must hold exactly these three fields.
/// </summary>
public struct TouchData
{
	public Vector3 position;
	public Vector3 deltaPosition;
	public int fingerId;
}
