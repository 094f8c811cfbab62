/*
 * Drives all ParallaxLayer children from the main camera's motion and switches them between
 * exterior and interior sets. Each frame, Update passes every active layer the camera's horizontal
 * change since the last frame and its height relative to the x component of
 * AdjustedVerticalBounds. BuildParallaxLayers sets the camera's horizontal bounds to the level
 * length, sizes the tiled layers and hides the interior set. The other methods fill the layer
 * array on demand if Awake has not yet run.
 */
using UnityEngine;

/*
 * N.B. Only ParallaxLayer components should be children of a paralax controller object.
 */
 
public class ParallaxController : MonoBehaviour {
	private GameCameraController cameraController;
	private Transform cameraTransform;

	private Vector3 previousPositon;
	private ParallaxLayer[] parallaxLayers;

	protected void Awake() {
		cameraTransform = Camera.main.transform;
		cameraController = cameraTransform.GetComponent<GameCameraController>();

		// Seeded here so the first Update measures from the camera's position at Awake.
		previousPositon = cameraTransform.position;
		parallaxLayers = transform.GetComponentsInChildren<ParallaxLayer>();
	}

	protected void Update() {
		float deltaX = cameraTransform.position.x - previousPositon.x;
		float verticalOffset = cameraTransform.position.y - cameraController.AdjustedVerticalBounds.x;

		for (int i = 0; i < parallaxLayers.Length; i++) {
			// Destroyed and inactive layers are skipped.
			if (parallaxLayers[i] != null && parallaxLayers[i].gameObject.activeInHierarchy) {
				parallaxLayers[i].UpdateParallax(deltaX, verticalOffset);
			}
		}

		// Stored after the layers move, so the next frame measures only new camera motion.
		previousPositon = cameraTransform.position;
	}

	public void BuildParallaxLayers(float levelLength) {
		if (parallaxLayers == null){
			parallaxLayers = transform.GetComponentsInChildren<ParallaxLayer>();
		}

		if (cameraController == null){
			cameraController = Camera.main.GetComponent<GameCameraController>();
		}
		
		// Horizontal bounds run from 0 to levelLength.
		cameraController.LevelHorizontalBounds = new Vector2(0f, levelLength);

		for (int i = 0; i < parallaxLayers.Length; i++) {
			ParallaxTiledTextureLayer pttl = parallaxLayers[i].GetComponent<ParallaxTiledTextureLayer>();
			if (pttl != null) {
				pttl.PositionAndSizeMesh();
				// Depth is reapplied after PositionAndSizeMesh.
				pttl.transform.position = new Vector3(pttl.transform.position.x, pttl.transform.position.y, LayerHelper.LayerDepth(pttl.layerNumber));
			}
		}

		// Levels start with the interior layers hidden.
		SetInteriorEnabled(false);
	}

	public void SetExteriorEnabled(bool enabled) {
		if (parallaxLayers == null) {
			parallaxLayers = transform.GetComponentsInChildren<ParallaxLayer>();
		}

		for (int i = 0; i < parallaxLayers.Length; i++) {
			// beforeTransition set to true marks exterior layers; set to false, it marks interior
			// layers.
			if (parallaxLayers[i].beforeTransition == true) {
				parallaxLayers[i].gameObject.SetActive(enabled);
			}
		}
	}

	public void SetInteriorEnabled(bool enabled) {
		if (parallaxLayers == null) {
			parallaxLayers = transform.GetComponentsInChildren<ParallaxLayer>();
		}

		for (int i = 0; i < parallaxLayers.Length; i++) {
			if (parallaxLayers[i].beforeTransition == false) {
				parallaxLayers[i].gameObject.SetActive(enabled);
			}
		}
	}

	public void Release(){
		if (parallaxLayers == null){
			return;
		}

		for (int i = 0; i < parallaxLayers.Length; i++) {
		}
	}

	public void ClearLayerMeshes() {
		if (parallaxLayers == null){
			parallaxLayers = transform.GetComponentsInChildren<ParallaxLayer>();
		}

		for (int i = 0; i < parallaxLayers.Length; i++) {
			// Only texture layers have their mesh cleared; tiled layers are skipped.
			ParallaxTextureLayer layer = parallaxLayers[i] as ParallaxTextureLayer;
			if (layer != null) {
				// Clearing sharedMesh empties the mesh asset itself, so every renderer using that
				// mesh is affected.
				layer.GetComponent<MeshFilter>().sharedMesh.Clear();
			}
		}
	}
}
