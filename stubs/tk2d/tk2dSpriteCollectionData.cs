// Stand-in for the 2D Toolkit plug-in (tk2dSpriteCollectionData): a blank placeholder collection that gives each sprite name it is asked for an id.
using System.Collections.Generic;

public class tk2dSpriteCollectionData : UnityEngine.Object
{
	readonly List<string> names = new List<string>();

	/// <summary>The id of a sprite name, given on first request; -1 for no name.</summary>
	public int GetSpriteIdByName(string name)
	{
		if (string.IsNullOrEmpty(name))
			return -1;
		int id = names.IndexOf(name);
		if (id < 0)
		{
			id = names.Count;
			names.Add(name);
		}
		return id;
	}

	/// <summary>The name of an id, or null when the collection never gave it out.</summary>
	internal string NameOf(int id)
	{
		return id >= 0 && id < names.Count ? names[id] : null;
	}
}
