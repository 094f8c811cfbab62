/*
 * Sways a single chain of bones with a sine wave whose amplitude grows along the chain. The chain
 * runs from rootBone through each first child. Each bone is clamped to the distance from its
 * parent that it had at Awake. BuildMesh is separate: when the MeshFilter has no mesh, it builds
 * one from the PolygonCollider2D outline.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynamicHair : MonoBehaviour {

	public Transform rootBone;
	public Animation baseAnimation;
	private PolygonCollider2D collider;
	private MeshFilter meshFilter;
	private MeshRenderer meshRenderer;
	private Mesh mesh;

	public float amplitude = 0.2f;
	public float omega = 5f;
	public float increment = 3f;
	public float[] constraints;
	private float[] startY;

	private float timer;

	protected void Awake() {

		// Determine constraints automatically.
		List<float> constraintList = new List<float>();
		List<float> startList = new List<float>();
		bool foundEnd = false;
		// rootBone needs at least one child. Awake must run before Update, because it records each
		// bone's rest length and start height, which UpdateConstraints reads by chain index.
		Transform bone = rootBone.GetChild(0);
		while (!foundEnd) {
			constraintList.Add(bone.localPosition.magnitude);
			startList.Add(bone.localPosition.y);
			if (bone.childCount != 0) {
				bone = bone.GetChild(0);
			} else {
				foundEnd = true;
			}
		}
		startY = startList.ToArray();
		constraints = constraintList.ToArray();
	}

	protected void Update() {
		timer += Time.deltaTime;
		UpdateConstraints();
	}

	public void BuildMesh() {

		// Set up streaky hair with meshes.
		collider = GetComponent<PolygonCollider2D>();
		meshFilter = GetComponent<MeshFilter>();
		mesh = meshFilter.sharedMesh;
		if (mesh == null) {
			SpriteRenderer spriteRenderer = GetComponentInChildren<SpriteRenderer>();
			// Vertices keep the collider's point order, so the indices from Triangulator map
			// straight onto them, with z left at zero.
			Triangulator tr = new Triangulator(collider.points);
			int[] indices = tr.Triangulate();
			Vector3[] vertices = new Vector3[collider.points.Length];
			for (int i = 0; i < collider.points.Length; i++) {
				vertices[i] = collider.points[i];
			}
			mesh = new Mesh();
			mesh.vertices = vertices;
			mesh.triangles = indices;
			mesh.uv = MeshUtility.GetTextureCoordinates(collider.points, spriteRenderer.bounds);
			mesh.RecalculateNormals();
			mesh.name = "Dynamic Mesh";
			meshFilter.sharedMesh = mesh;
			// The sprite is hidden once the generated mesh takes over its drawing.
			spriteRenderer.gameObject.SetActive(false);
		}
	}

	public void AttachBones()
	{
	}

	public void UpdateConstraints() {
		Transform bone = rootBone.GetChild(0);

		float offset = 0f;

		// Apply constraints.
		for (int i = 0; i < constraints.Length; i++) {

			// Bone i swings by amplitude plus i times increment; with amplitude 0.2 and increment
			// 3 the swings are 0.2, 3.2, 6.2 around each start height.
			float y = Mathf.Sin(omega * timer) * (amplitude + offset) + startY[i];

			offset += increment;

			bone.localPosition = new Vector3(bone.localPosition.x, y, 0f);
			// ClampMagnitude scales the whole local position back to the rest length, so a large
			// swing shortens x as well instead of stretching the chain.
			bone.localPosition = Vector3.ClampMagnitude(bone.localPosition, constraints[i]);
			if (bone.childCount != 0) {
				bone = bone.GetChild(0);
			}
		}
	}
}
