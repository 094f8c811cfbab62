/*
 * Serializable editor record of one component's name, gizmo colour, outline points and hidden id.
 */
using UnityEngine;

[System.Serializable]
public class LevelComponentData
{

	public string name;
	public Color colour;
	public Vector3[] points;
	[HideInInspector]
	public string id;

	public LevelComponentData ()
	{
	}
}
