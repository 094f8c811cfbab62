/*
 * One section of the level, a whole number of screen widths wide, that fills its component slots
 * when built. InstantiateComponents tags every slot with this segment's index and spawns ordinary
 * slots directly. It collects OrbPath slots and fills them with coins along their paths
 * afterwards. ClearComponentObjects removes both kinds, and MaxPos gives the right edge that
 * LevelGenerator uses as the next segment's start.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSegment : MonoBehaviour
{
	public bool internalOnly;

	public int screenWidths = 4;

	[HideInInspector]
	public int segmentIndex;
	[HideInInspector]
	public int segmentType;
	[HideInInspector]
	public bool easySegment;

	/// <summary>
	/// Right edge in world x: with the segment at 10 and screenWidths 4, this is 10 + 27.31 * 4 =
	/// 119.24.
	/// </summary>
	public float MaxPos {
		get {
			return transform.position.x + (levelSegmentWidth * screenWidths);
		}
	}

	public const float levelSegmentHeight = 40f;
	public const float levelSegmentWidth = 27.31f;

	private LevelComponentSlot[] instantiatedComponents;
	private bool objectsInstansiated;
	
	public void InstantiateComponents ()
	{
		// The guard is only latched in play mode, so the editor can rebuild the same segment
		// repeatedly.
		if (!objectsInstansiated) {
			if (Application.isPlaying) {
				objectsInstansiated = true;
			}

			List<LevelComponentSlot> orbPaths = new List<LevelComponentSlot> ();

			instantiatedComponents = GetComponentsInChildren<LevelComponentSlot> ();

			for (int i = 0; i < instantiatedComponents.Length; i++) {
				instantiatedComponents [i].parentSegmentIndex = segmentIndex;
				
				// Compares the slot's own name field, not its GameObject name.
				if (instantiatedComponents [i].name == "OrbPath") {
					orbPaths.Add (instantiatedComponents [i]);
					continue;
				}

				instantiatedComponents [i].InstantiateObject ();
			}
			
			if (orbPaths.Count > 0) {
				InstantiateOrbPaths (orbPaths.ToArray ());
			}
		}
	}
	
	public void ClearComponentObjects ()
	{
		if(instantiatedComponents == null)
		{
			// The array is private and not serialized, so it is re-read from the children when it
			// is null, for example after a reload.
			instantiatedComponents = GetComponentsInChildren<LevelComponentSlot> ();
		}
	
		if (instantiatedComponents != null) {
			for (int i = 0; i < instantiatedComponents.Length; i++) {
				if (instantiatedComponents [i] != null) {
					if (instantiatedComponents [i].name == "OrbPath") {
						Collectable[] collectables = instantiatedComponents [i].GetComponentsInChildren<Collectable> ();
						foreach (var item in collectables) {
							DestroyImmediate (item.gameObject);
						}
					} else {
						if (instantiatedComponents [i] != null) {
							instantiatedComponents [i].DestroyInstance ();
						}
					}
				}
			}
			
			instantiatedComponents = null;
		}
	}

	public string GetLevelSegmentPath ()
	{
		return "Assets/Resources/LevelGeneration/SegmentCollections/" + LevelSetupData.levelName + "/";
	}

	private void InstantiateOrbPaths (LevelComponentSlot[] orbPaths)
	{
		for (int i = 0; i < orbPaths.Length; i++) {
			OrbPath orbPath = orbPaths [i].GetComponent<OrbPath> ();
			
			// Existing coins are destroyed first so that rebuilding does not stack a second set.
			Collectable[] collectables = orbPath.GetComponentsInChildren<Collectable> ();
			foreach (var item in collectables) {
				DestroyImmediate (item.gameObject);
			}
			
			// Spreads orbCount coins evenly from 0 to 1 along the path; with 5 orbs the steps are
			// 0, 0.25, 0.5, 0.75, 1. A single coin sits at the start.
			float step = orbPath.orbCount > 1 ? 1f / (orbPath.orbCount - 1f) : 0f;
			
			for (int j = 0; j < orbPath.orbCount; j++) {
				Vector3 spawnPos = orbPath.transform.TransformPoint (iTween.PointOnPath (orbPath.nodes.ToArray (), step * j));
				GameObject orbGo = Instantiate (LevelSetupData.instance.coinPrefab);
				orbGo.transform.position = spawnPos;
				orbGo.transform.SetParent (orbPath.transform);
				orbGo.GetComponent<CoinCollectable> ().CollectedEvent += orbPath.OnOrbCollected;
			}
			
			// The path receives every Collectable under it, which OnOrbCollected later counts.
			orbPath.OrbsSpawned (orbPath.GetComponentsInChildren<Collectable> ());
		}
	}
	
	protected void OnDrawGizmos ()
	{
		Gizmos.color = Color.green;
		Vector3 size = new Vector3 (levelSegmentWidth * screenWidths, levelSegmentHeight, 0f);
		Vector3 center = transform.position;
		// Shifts the centre by half the size so the box's lower-left corner sits at the segment
		// origin. For screenWidths 4 the box spans 109.24 by 40.
		center.x += size.x / 2f;
		center.y += size.y / 2f;
		
		Gizmos.DrawWireCube (center, size);
	}
	
}
