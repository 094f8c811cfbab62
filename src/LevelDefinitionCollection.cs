/*
 * Asset holding every level definition. It offers lookups by name and by chest count, saves in
 * place by name, and keeps a lazily built name list that adding or deleting a level invalidates.
 */
using UnityEngine;

[System.Serializable]
public class LevelDefinitionCollection : ScriptableObject
{
	public LevelDefinition[] levelDefinitions;

	/// <summary>
	/// Not serialized, so it is rebuilt from levelDefinitions on the first GetLevelNames call after
	/// each load.
	/// </summary>
	[System.NonSerialized]
	string[] levelNames;

	[HideInInspector]
	protected LevelDefinition cached = null;

	public string[] GetLevelNames ()
	{
		if (levelNames == null) {
			levelNames = new string[levelDefinitions.Length];

			for (int i = 0; i < levelDefinitions.Length; i++) {
				levelNames [i] = levelDefinitions [i].name;
			}
		}

		return levelNames;
	}

	/// <summary>
	/// A matching name replaces that entry and keeps the name cache valid. Otherwise the level is
	/// appended by copying into an array one longer, so 3 entries become 4 with the new level last.
	/// </summary>
	public void SaveLevelDefinition (LevelDefinition level)
	{
		for (int i = 0; i < levelDefinitions.Length; i++) {
			if (levelDefinitions [i].name == level.name) {
				levelDefinitions [i] = level;
				return;
			}
		}

		LevelDefinition[] oldDefinition = levelDefinitions;

		levelDefinitions = new LevelDefinition[oldDefinition.Length + 1];

		for (int i = 0; i < oldDefinition.Length; i++) {
			levelDefinitions [i] = oldDefinition [i];
		}

		levelDefinitions [levelDefinitions.Length - 1] = level;

		levelNames = null;
	}

	public LevelDefinition LoadCached ()
	{
		return cached;
	}

	public void CacheLevel (LevelDefinition level)
	{
		cached = level;
	}

	public void DeleteLevelDefinition (LevelDefinition level)
	{
		levelDefinitions = ArrayHelper.Remove (levelDefinitions, level);
		levelNames = null;
	}

	public LevelDefinition GetDefinitionWithName (string name)
	{
		for (int i = 0; i < levelDefinitions.Length; i++) {
			if (levelDefinitions [i].name == name) {
				return levelDefinitions [i];
			}
		}

		if (levelDefinitions == null) {
			return null;
		}

		if (levelDefinitions.Length < 1) {
			return null;
		}

		return null;
	}

	/// <summary>
	/// Returns the first definition whose chestCount matches, otherwise the first definition, and
	/// null only when the array is empty.
	/// </summary>
	public LevelDefinition GetDefinitionWithChestCount (int chestCount)
	{
		for (int i = 0; i < levelDefinitions.Length; i++) {
			if (levelDefinitions [i].chestCount == chestCount) {
				return levelDefinitions [i];
			}
		}

		if (levelDefinitions == null) {
			return null;
		}

		if (levelDefinitions.Length < 1) {
			return null;
		}

		return levelDefinitions [0];
	}
}
