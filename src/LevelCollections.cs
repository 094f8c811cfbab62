/*
 * Holds serializable sets of asset paths, one set per level, in an asset that can look a set up by
 * level name.
 */
using UnityEngine;

[System.Serializable]
public class LevelCollection
{
    #region Variables

    public string name = string.Empty;
    public string levelDefinitionsPath = string.Empty;
    public string startCollectionPath = string.Empty;
    public string endCollectionPath = string.Empty;
    public string segmentCollectionPath = string.Empty;
    public string parallaxControllerPath = string.Empty;

    #endregion
}

[System.Serializable]
public class LevelCollections : ScriptableObject
{
    #region Variables

    /// <summary>
    /// Entries are searched in order; a name that appears twice resolves to the first entry with
    /// it.
    /// </summary>
    public LevelCollection[] collections;

    #endregion

    #region Methods

    /// <summary>
    /// Compares names exactly and case-sensitively, and returns null when no entry matches.
    /// </summary>
    public LevelCollection GetCollection(string levelName)
    {
        for (int i = 0; i < this.collections.Length; ++i)
        {
            if (this.collections[i].name == levelName)
            {
                return this.collections[i];
            }
        }
        return null;
    }

    #endregion
}
