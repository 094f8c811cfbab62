/*
 * Asset of named prefab groups. ContainsObjectType reports whether any group name equals the given
 * string, and returns false when the array is null or empty.
 */
using UnityEngine;

[System.Serializable]
public class LevelPrefabCollection : ScriptableObject
{
	public LevelObject[] objects;

	public bool ContainsObjectType (string type)
	{
		if (objects == null) {
			return false;
		}

		if (objects.Length == 0) {
			return false;
		}

		for (int i = 0; i < objects.Length; i++) {
			if (objects [i].name == type) {
				return true;
			}
		}

		return false;
	}

}
