/*
 * Builds the playable level and keeps only the segments near the player active. InitialiseLevel
 * clears any earlier build and, when playing, copies the inspector assets into the LevelSetupData
 * singleton. It then spawns the parallax controller, fetches the segment prefabs and lays them end
 * to end, each starting at the previous segment's MaxPos. Update follows the player's x and moves
 * the active window forward. SetupCamera hands the resulting width to the camera controller, so it
 * belongs after InitialiseLevel.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelGenerator : MonoBehaviour
{
	public LevelEditorData levelEditorData;
	public LevelDefinitionCollection levelDefinitionCollection;
	public LevelPrefabCollection startPrefabCollection;
	public LevelPrefabCollection endPrefabCollection;
	public LevelPrefabCollection genericCollection;
	public SegmentPrefabCollection levelSegmentCollection;
	public GameObject tutorialSegmentPrefab;
	public GameObject parallaxControllerPrefab;
	public GameObject coinPrefab;

	[HideInInspector]
	public string currentLevel;

	protected Camera mainCam;
	protected float levelWidth;
	protected ParallaxController parallaxController;

	private GameObject levelParent;
	private LevelSegment[] levelSegments;
	private Transform playerTransform;
	private bool levelInitialised;

	/// <summary>
	/// Spawned segments in level order; each index matches the LevelSegment array and each
	/// segment's segmentIndex.
	/// </summary>
	private GameObject[] instantiatedSegments;
	private int currentLocation;

	protected void Awake ()
	{
		playerTransform = FindObjectOfType<PlayerController> ().transform;

		Initialise ();
	}
	
	public void Initialise ()
	{
		mainCam = Camera.main;
	}
	
	public void Update ()
	{
		if(instantiatedSegments == null)
		{
			levelInitialised = false;
		}
		
		// currentLocation only moves forward, one step each time the player passes the start x of
		// the next segment, and stops at the last segment.
		if (levelInitialised && currentLocation < instantiatedSegments.Length - 1 && playerTransform != null) {
			Vector3 playerPos = playerTransform.position;

			if(playerPos.x > instantiatedSegments[currentLocation + 1].transform.position.x)
			{
				currentLocation++;
				UpdateActiveSegments();
			}
		}
	}

	public void UpdateActiveSegments()
	{
		if(Application.isPlaying)
		{
			for (int i = 0; i < instantiatedSegments.Length; i++) {
				// Keeps the current segment and one on each side active, so with currentLocation 3
				// segments 2 to 4 stay on. In edit mode nothing is hidden.
				if(Mathf.Abs(currentLocation - i) <= 1)
				{
					instantiatedSegments[i].SetActive(true);
					continue;
				}
				
				instantiatedSegments[i].SetActive(false);
			}
		}
	}
	
	public void ShowAllSegements ()
	{
		if(levelInitialised)
		{
			for (int i = 0; i < instantiatedSegments.Length; i++) {
				instantiatedSegments[i].SetActive(true);
			}
		}
	}

	public void InitialiseLevel ()
	{
		ClearLevel ();

		levelParent = new GameObject ("LevelObjects");
		levelParent.transform.SetParent (transform);

		// Outside play mode the singleton keeps whatever assets it already holds, so it has to be
		// filled before building in the editor.
		if (Application.isPlaying) {
			LevelSetupData.instance.levelEditorData = levelEditorData;
			LevelSetupData.instance.levelDefinitionCollection = levelDefinitionCollection;
			LevelSetupData.instance.startPrefabCollection = startPrefabCollection;
			LevelSetupData.instance.endPrefabCollection = endPrefabCollection;
			LevelSetupData.instance.genericCollection = genericCollection;
			LevelSetupData.instance.levelSegmentCollection = levelSegmentCollection;
			LevelSetupData.instance.tutorialSegmentPrefab = tutorialSegmentPrefab;
			LevelSetupData.instance.parallaxControllerPrefab = parallaxControllerPrefab;
			LevelSetupData.instance.coinPrefab = coinPrefab;
		}

		parallaxController = Instantiate (LevelSetupData.instance.parallaxControllerPrefab).GetComponent<ParallaxController> ();
		parallaxController.transform.SetParent (levelParent.transform);

		levelSegments = LevelSetupData.instance.GetLevelSegments ();

		InstantiateLevelSegments ();

		currentLocation = 0;
		levelInitialised = true;
		
		UpdateActiveSegments ();
	}

	public void SetupCamera ()
	{
		GameCameraController cameraController = mainCam.GetComponent<GameCameraController> ();

		cameraController.levelLength = levelWidth;
	}

	public void ClearLevel ()
	{
		levelInitialised = false;

		if (levelParent == null) {
			// levelParent is not serialized, so after a reload the old build is found by its child
			// name and destroyed rather than left behind.
			Transform tf = transform.FindChild ("LevelObjects");

			if (tf != null) {
				levelParent = tf.gameObject;
			}
		}

		if (levelParent != null) {
			DestroyImmediate (levelParent);
		}
	}

	protected void InstantiateLevelSegments ()
	{
		float lastXPos = 0f;

		instantiatedSegments = new GameObject[levelSegments.Length];

		for (int i = 0; i < levelSegments.Length; i++) {
			GameObject segmentPrefab = levelSegments [i].gameObject;

			bool blockage = false;

			if (levelSegments [i].segmentType == (int)SegmentCollection.Blockage) {
				blockage = true;
			}

			if (segmentPrefab != null) {
				lastXPos = InstantiateSegment (segmentPrefab, lastXPos, i, blockage);
			}
		}

		levelWidth = lastXPos;
		LevelSetupData.instance.levelEnd = lastXPos;
		parallaxController.BuildParallaxLayers (lastXPos);
	}

	protected float InstantiateSegment (GameObject segmentPrefab, float offset, int index, bool blockage = false)
	{
		instantiatedSegments [index] = Instantiate (segmentPrefab);
		instantiatedSegments [index].transform.position = new Vector3 (offset, 0f, 0f);
		instantiatedSegments [index].transform.SetParent (levelParent.transform);

		LevelSegment segment = instantiatedSegments [index].GetComponent<LevelSegment> ();

		// Set before InstantiateComponents because each slot copies it, and LevelSetupData
		// compares it with blockageIndex to pick start or end prefabs.
		segment.segmentIndex = index;

		segment.InstantiateComponents ();


		if (blockage) {
			LevelSetupData.instance.transition = segment.transform.FindChild ("TransitionPoint").transform.position.x;
		}

		// With screenWidths 4 at offset 0 this returns 109.24, which is where the next segment
		// starts.
		return segment.MaxPos;
	}
}
