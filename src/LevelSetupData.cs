/*
 * Lazily created singleton that holds the loaded level assets and answers lookups against them.
 * Initialise loads the shared editor data, level collections, generic prefabs and coin from
 * Resources, then the per-level assets named by the static levelName. LevelGenerator may overwrite
 * these fields from its inspector while playing. GetLevelSegments turns a level definition into
 * segment prefabs and records blockageIndex and chestSegmentCount. GetGameObjectForComponent later
 * uses blockageIndex to choose between the start and end collections for each slot. Destroy drops
 * the instance so the next access starts empty.
 */
using UnityEngine;

public class LevelSetupData
{
    public static string levelName = "Palace";

    /// <summary>
    /// Paths passed to Resources.Load are relative to a Resources folder. prefabPath and the
    /// segment path in LevelSegment are full asset paths instead.
    /// </summary>
    public const string dataPath = "LevelGeneration/LevelEditorData";
	public const string prefabPath = "Assets/Resources/LevelGeneration/PrefabCollections";
	public const string levelCollectionsPath = "LevelGeneration/LevelCollections";
    public const string genericCollectionPath = "LevelGeneration/PrefabCollections/Generic/GenericPrefabCollection";
    public const string coinPrefabPath = "LevelGeneration/OtherPrefabs/Coin";
	
	public LevelEditorData levelEditorData;
	public LevelDefinitionCollection levelDefinitionCollection;
    public LevelCollections levelCollections;
	public LevelPrefabCollection startPrefabCollection;
	public LevelPrefabCollection endPrefabCollection;
	public LevelPrefabCollection genericCollection;
	public SegmentPrefabCollection levelSegmentCollection;
	public GameObject tutorialSegmentPrefab;
	public GameObject parallaxControllerPrefab;
	public GameObject coinPrefab;

	public float floorHeight = 7f;

	/// <summary>
	/// Position, in the array from GetLevelSegments, of the last Blockage segment; segments at or
	/// before it take start prefabs.
	/// </summary>
	public int blockageIndex;
	public float transition;
	public float levelStart;
	public float levelEnd;
	
	public int chestSegmentCount;
	
	public LevelDefinition loadedDefinition;
	
	public static LevelSetupData instance {
		get {
			if(_instance == null){
				_instance = new LevelSetupData();
			}

			return _instance;
		}
	}

	private static LevelSetupData _instance;

	private LevelSetupData ()
	{
	}
	
	/// <summary>
	/// Only clears the static reference; the next instance access builds a fresh object with
	/// default fields.
	/// </summary>
	public static void Destroy ()
	{
		if (_instance != null) {
			_instance = null;
		}
	}

	public void Initialise ()
	{
		levelEditorData = Resources.Load<LevelEditorData> (dataPath);
        levelCollections = Resources.Load<LevelCollections>(levelCollectionsPath);
		genericCollection = Resources.Load<LevelPrefabCollection> (genericCollectionPath);
		coinPrefab = Resources.Load<GameObject> (coinPrefabPath);

        if (levelCollections != null)
        {
            // The per-level assets load only when a collection for levelName exists; otherwise
            // those fields keep their previous values.
            LevelCollection levelCollection = levelCollections.GetCollection(levelName);

            if(levelCollection != null)
            {
                levelDefinitionCollection = Resources.Load<LevelDefinitionCollection>(levelCollection.levelDefinitionsPath);
                startPrefabCollection = Resources.Load<LevelPrefabCollection>(levelCollection.startCollectionPath);
                endPrefabCollection = Resources.Load<LevelPrefabCollection>(levelCollection.endCollectionPath);
                levelSegmentCollection = Resources.Load<SegmentPrefabCollection>(levelCollection.segmentCollectionPath);
                parallaxControllerPrefab = Resources.Load<GameObject>(levelCollection.parallaxControllerPath);
                tutorialSegmentPrefab = levelSegmentCollection.tutorialSegment;
            }
      }

	}

	public LevelSegment GetSegment (int type, int index)
	{
		GameObject segmentPrefab = null;

		// The numeric type selects a row of levelSegmentCollection.objects. Easy, Medium, Hard and
		// Chest use their own value as the row, and any other value reads row 0.
		switch (type) {
		default:
			if (levelSegmentCollection.objects [0].prefabs.Length > 0) {
				segmentPrefab = levelSegmentCollection.objects [0].prefabs [index];
			}
			break;
		case (int)SegmentCollection.Easy:
			if (levelSegmentCollection.objects [type].prefabs.Length > 0) {
				segmentPrefab = levelSegmentCollection.objects [type].prefabs [index];
			}
			break;
		case (int)SegmentCollection.Medium:
			if (levelSegmentCollection.objects [type].prefabs.Length > 0) {
				segmentPrefab = levelSegmentCollection.objects [type].prefabs [index];
			}
			break;
		case (int)SegmentCollection.Hard:
			if (levelSegmentCollection.objects [type].prefabs.Length > 0) {
				segmentPrefab = levelSegmentCollection.objects [type].prefabs [index];
			}
			break;
		case (int)SegmentCollection.Chest:
			if (levelSegmentCollection.objects [type].prefabs.Length > 0) {
				segmentPrefab = levelSegmentCollection.objects [type].prefabs [index];
			}
			break;
		}

		return segmentPrefab.GetComponent<LevelSegment> ();
	}
	
	public LevelSegment[] GetLevelSegments ()
	{
		// Chooses the definition whose chestCount is one below the current puzzle jewel count,
		// falling back to the first definition.
		LevelDefinition definition = levelDefinitionCollection.GetDefinitionWithChestCount (PuzzleJewelHelper.GetCurrentPuzzleJewelCount () - 1);
		
		if (definition != null) {
			int startIndex = 0;
			int tutorialOffset = 0;

			LevelSegment[] levelSegments;

			// In the tutorial, the level starts at the first Chest definition, and the tutorial
			// segment takes that definition's place. With 6 definitions and Chest at 2, the array
			// has 4 entries: slot 0 is the tutorial and slots 1 to 3 come from definitions 3 to 5.
			// With no Chest, only definition 0 is replaced.
			if (GameSceneController.isTutorial) {
				for (int i = 0; i < definition.segmentDefinitions.Length; i++) {
					if(definition.segmentDefinitions[i].type == SegmentCollection.Chest)
					{
						startIndex = i;
						break;
					}
				}

				levelSegments = new LevelSegment[definition.segmentDefinitions.Length - startIndex];

				levelSegments [0] = tutorialSegmentPrefab.GetComponent<LevelSegment> ();
				
				tutorialOffset = 1;
			}else{
				levelSegments = new LevelSegment[definition.segmentDefinitions.Length];
			}

			for (int i = tutorialOffset; i < levelSegments.Length; i++) {
				levelSegments [i] = GetSegment ((int)definition.segmentDefinitions [startIndex + i].type, definition.segmentDefinitions [startIndex + i].index);
				
				if (definition.segmentDefinitions [startIndex + i].type == SegmentCollection.Blockage) {
					// Later Blockage entries overwrite earlier ones, so the last one wins.
					blockageIndex = i;
				}             
				
				chestSegmentCount = definition.chestCount;
			}
			
			return levelSegments;
		}
		
		return null;
	}

	public GameObject GetGameObjectForComponent (int index, int segmentIndex)
	{
		string componentName = GetComponentName (index);
		
		System.Collections.Generic.List<GameObject> objects = new System.Collections.Generic.List<GameObject> ();
		
		// Generic prefabs with the same name are candidates in both halves of the level.
		for (int i = 0; i < genericCollection.objects.Length; i++) {
			if (genericCollection.objects [i].name == componentName) {
				objects.AddRange (genericCollection.objects [i].prefabs);
			}
		}

		// The blockage segment itself still counts as the start half.
		if (segmentIndex <= blockageIndex) {
			if (startPrefabCollection != null) {
				for (int i = 0; i < startPrefabCollection.objects.Length; i++) {
					if (startPrefabCollection.objects [i].name == componentName) {
						objects.AddRange (startPrefabCollection.objects [i].prefabs);
					}
				}
				
				if (objects.Count == 0) {
					Debug.LogWarning (componentName + " prefab could not be found in " + startPrefabCollection.name);
				}
			}
		} else {
			if (LevelSetupData.instance.endPrefabCollection != null) {
				for (int i = 0; i < endPrefabCollection.objects.Length; i++) {
					if (endPrefabCollection.objects [i].name == componentName) {
						objects.AddRange (endPrefabCollection.objects [i].prefabs);
					}
				}
				
				// The warning checks the combined list, so it is skipped whenever a generic prefab
				// matched.
				if (objects.Count == 0) {
					Debug.LogWarning (componentName + " prefab could not be found in " + endPrefabCollection.name);
				}
			}
		}
		
		if (objects.Count == 0) {
			return null;
		}
		
		// Integer Random.Range excludes the upper bound, so with 2 generic and 3 start prefabs
		// each of the 5 is equally likely.
		return objects [Random.Range (0, objects.Count)];
	}
	
	public string GetComponentName (int index)
	{
		// An index past the end yields string.Empty rather than throwing.
		if (index >= levelEditorData.componentData.Length) {
			return string.Empty;
		}
		
		return levelEditorData.componentData [index].name;
	}
	
	public int GetComponentIndex (string name)
	{
		for (int i = 0; i < levelEditorData.componentData.Length; i++) {
			if (name == levelEditorData.componentData [i].name) {
				return i;
			}
		}
		
		// A missing name returns 0, the same result as a match on the first entry.
		return 0;
	}
	
	public int GetComponentIndexWithID (string id)
	{
		for (int i = 0; i < levelEditorData.componentData.Length; i++) {
			if (id == levelEditorData.componentData [i].id) {
				return i;
			}
		}
		
		return 0;
	}

	public string GetComponentID (int index)
	{
		if (index < levelEditorData.componentData.Length) {
			return levelEditorData.componentData [index].id;
		}
		
		// An index past the end falls back to the first entry's id.
		return levelEditorData.componentData [0].id;
	}

	public string[] GetAllComponentNames ()
	{
		string[] arr = new string[levelEditorData.componentData.Length];
		
		for (int i = 0; i < arr.Length; i++) {
			arr [i] = levelEditorData.componentData [i].name;
		}
		
		return arr;
	}
	
	public string[] GetLevelComponentNames ()
	{
		System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string> ();
		
		// Every generic entry name is added, repeats included. Editor-data names then follow, once
		// each, if found in the start collection or else the end collection.
		for (int i = 0; i < genericCollection.objects.Length; i++) {
			names.Add (genericCollection.objects [i].name);
		}
		
		for (int i = 0; i < levelEditorData.componentData.Length; i++) {
			if (startPrefabCollection.ContainsObjectType (levelEditorData.componentData [i].name)) {
				names.Add (levelEditorData.componentData [i].name);
			} else if (endPrefabCollection.ContainsObjectType (levelEditorData.componentData [i].name)) {
				names.Add (levelEditorData.componentData [i].name);
			}
		}
		
		return names.ToArray ();
	}

	public Color GetColourForComponent (int index)
	{
		return levelEditorData.componentData [index].colour;
	}
	
	public Vector3[] GetPointsForComponent (int index)
	{
		return levelEditorData.componentData [index].points;
	}
}
