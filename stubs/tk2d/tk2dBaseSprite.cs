// Stand-in for the 2D Toolkit plug-in (tk2dBaseSprite): a sprite that keeps its collection, sprite name and id, colour and scale; no mesh is built.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection;
	public string spriteName;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	public tk2dSpriteCollectionData Collection
	{
		get
		{
			if (collection == null)
				collection = new tk2dSpriteCollectionData { name = "blank" };
			return collection;
		}
		set { collection = value; }
	}

	public int spriteId
	{
		get { return Collection.GetSpriteIdByName(spriteName); }
		set { SetSprite(value); }
	}

	/// <summary>The definition of the current sprite (placeholder sprites are one unit square).</summary>
	public tk2dSpriteDefinition CurrentSprite
	{
		get { return new tk2dSpriteDefinition { name = spriteName }; }
	}

	public int GetSpriteIdByName(string name)
	{
		return Collection.GetSpriteIdByName(name);
	}

	/// <summary>Shows the named sprite of the current collection; false for no name.</summary>
	public bool SetSprite(string name)
	{
		if (Collection.GetSpriteIdByName(name) < 0)
			return false;
		spriteName = name;
		return true;
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string name)
	{
		Collection = newCollection;
		return SetSprite(name);
	}

	public void SetSprite(int newSpriteId)
	{
		string name = Collection.NameOf(newSpriteId);
		if (name == null)
			Debug.Log("tk2d: no sprite id " + newSpriteId + " in collection " + Collection.name);
		else
			spriteName = name;
	}
}

public class tk2dSpriteDefinition
{
	public string name;

	public Bounds GetUntrimmedBounds()
	{
		return new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
	}
}
