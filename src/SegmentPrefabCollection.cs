/*
 * Adds lookups to a level prefab collection: the prefab names of a named group, and random chest
 * segments. Chest segments come from easy or normal index pools that RebuildLists builds from each
 * chest prefab's easySegment flag. Without a built, non-empty pool, a chest request logs a warning
 * and draws from all chest prefabs, or returns null if there are none.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SegmentPrefabCollection : LevelPrefabCollection
{
	public GameObject tutorialSegment;

	/// <summary>
	/// Indices into the chest prefab array. They stay null until RebuildLists runs.
	/// </summary>
	private int[] normalChestPool;
	private int[] easyChestPool;
	
	public string[] GetSegmentNames(string type)
	{
		int length = 0;
		int index = 0;
		
		for(int i = 0; i < objects.Length; ++i)
		{
			// The first group with the matching name wins. No match, or a match with no prefabs,
			// returns null.
			if(objects[i].name == type)
			{
				length = objects[i].prefabs.Length;
				index = i;
				break;
			}
		}
		
		if(length != 0)
		{
			string[] names = new string[length];
			for(int i = 0; i < objects[index].prefabs.Length; ++i)
			{
				names[i] = objects[index].prefabs[i].name;
			}
			return names;
		}
		
		return null;
	}

	public LevelSegment GetEasyChestSegment()
	{
		if(easyChestPool != null && easyChestPool.Length > 0)
		{
			// Random.Range with integers excludes the maximum, so the pick is a valid pool
			// position.
			return objects[(int)SegmentCollection.Chest].prefabs[easyChestPool[Random.Range(0, easyChestPool.Length)]].GetComponent<LevelSegment>();
		}
		Debug.LogWarning ("Chest fallback used, missing easy chest pool.");
		return GetChestSegmentFallback();
	}

	public LevelSegment GetChestSegment()
	{
		if (normalChestPool != null && normalChestPool.Length > 0) 
		{
			return objects [(int)SegmentCollection.Chest].prefabs [normalChestPool [Random.Range (0, normalChestPool.Length)]].GetComponent<LevelSegment> ();
		}
		Debug.LogWarning ("Chest fallback used, missing normal chest pool.");
		return GetChestSegmentFallback();
	}

	private LevelSegment GetChestSegmentFallback()
	{
		if(this.objects[(int)SegmentCollection.Chest].prefabs.Length > 0)
		{
			return this.objects[(int)SegmentCollection.Chest].prefabs[Random.Range(0, this.objects[(int)SegmentCollection.Chest].prefabs.Length)].GetComponent<LevelSegment>();
		}
		else
		{
			return null;
		}
	}

	private bool ContainsEasyChestSegments()
	{
		for(int i = 0; i < objects[(int)SegmentCollection.Chest].prefabs.Length; ++i)
		{
			// Returns at the first chest prefab flagged easy.
			if(objects[(int)SegmentCollection.Chest].prefabs[i].GetComponent<LevelSegment>().easySegment)
			{
				return true;
			}
		}

		return false;
	}

	public void RebuildLists()
	{
		List<int> normalList = new List<int>();
		List<int> easyList = new List<int>();
		
		// Every chest prefab needs a LevelSegment and lands in exactly one pool. For example,
		// flags easy, normal, easy give easy {0, 2} and normal {1}.
		for(int i = 0; i < this.objects[(int)SegmentCollection.Chest].prefabs.Length; ++i)
		{
			if(objects[(int)SegmentCollection.Chest].prefabs[i].GetComponent<LevelSegment>().easySegment)
			{
				easyList.Add(i);
			}
			else
			{
				normalList.Add(i);
			}
		}

		// The arrays are replaced whole, so calling this again after the prefabs change discards
		// the old indices.
		this.normalChestPool = normalList.ToArray();
		this.easyChestPool = easyList.ToArray();
	}
}
