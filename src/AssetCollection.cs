/*
 * A ScriptableObject holding Resources paths, loaded one at a time by index.
 */
using UnityEngine;

[System.Serializable]
public class AssetCollection : ScriptableObject
{
	public string filePath;

    [HideInInspector]
    public string assetType = "asset";

	public string[] assets;

	public T LoadAsset<T>(int index) where T : Object
	{
		// Any index out of range logs an error and returns null, which covers every index when
		// assets is empty.
		if(index < 0 || index >= assets.Length)
		{
			Debug.LogError("Index out of bounds: " + index);
			return null;
		}

		return Resources.Load<T>(assets[index]);
	}
}
