/*
 * Named group of prefabs; collections match entries to component names by this name.
 */
using UnityEngine;

[System.Serializable]
public class LevelObject
{
	public string name;
	public GameObject[] prefabs;

	public LevelObject ()
	{
	}
}
