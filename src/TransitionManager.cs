/*
 * Plays a full-screen shader transition. StartTransition builds a quad covering the main camera's
 * view, but only once. It then points the material at the intermediate and control textures, moves
 * the quad to the camera and starts the timer. Update drives the material's _Transition value from
 * 0 to 1 over duration seconds, and the space key starts a transition for testing. The quad's size
 * comes from a CameraControllerTest on the main camera, which Awake looks up, so that component
 * must be present there.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (Material))]
[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]
public class TransitionManager : MonoBehaviour {

	public Texture2D controlTexture;
	public Texture2D intermediateTexture;
	public float duration = 1f;
	public float falloff = 0.1f;
	private Texture2D startTexture;
	private CameraControllerTest cameraController;
	private MeshFilter meshFilter;
	private MeshRenderer meshRenderer;
	private Mesh mesh;
	private float timer;
	private bool transitioning;

	protected void Awake() {
		cameraController = Camera.main.GetComponent<CameraControllerTest>();
		meshFilter = GetComponent<MeshFilter>();
		meshRenderer = GetComponent<MeshRenderer>();
		mesh = meshFilter.sharedMesh;
	}

	protected void Update() {
		if (transitioning) {
			timer += Time.deltaTime;
			// Progress is timer / duration, so 0.5 s into a 2 s transition sends 0.25. The last
			// frame can pass 1 before the value is pinned to exactly 1 below.
			meshRenderer.material.SetFloat("_Transition", timer / duration);
			if (timer > duration) {
				meshRenderer.material.SetFloat("_Transition", 1f);
				timer = 0f;
				transitioning = false;
			}
		}

		// Test key.
		if (Input.GetKeyDown(KeyCode.Space)) {
			StartTransition();
		}
	}

	public void StartTransition() {
		BuildMesh();
		SetupMaterial();
		transform.position = cameraController.transform.position;
		transitioning = true;
	}

	private void BuildMesh() {
		if (mesh == null) {
			mesh = new Mesh();
			List<Vector3> vertices = new List<Vector3>();
			List<Vector2> uv = new List<Vector2>();
			List<int> triangles = new List<int>();

			Rect extents = cameraController.ScreenExtents;
			// Corners sit at local z 1 with UVs matching each corner, and triangles 0-1-2 and
			// 1-3-2 together cover the rectangle.
			vertices.Add(new Vector3(extents.x, extents.y, 1f));
			vertices.Add(new Vector3(extents.x, extents.y + extents.height, 1f));
			vertices.Add(new Vector3(extents.x + extents.width, extents.y, 1f));
			vertices.Add(new Vector3(extents.x + extents.width, extents.y + extents.height, 1f));
			uv.Add(new Vector2(0f, 0f));
			uv.Add(new Vector2(0f, 1f));
			uv.Add(new Vector2(1f, 0f));
			uv.Add(new Vector2(1f, 1f));
			triangles.Add(0);
			triangles.Add(1);
			triangles.Add(2);
			triangles.Add(1);
			triangles.Add(3);
			triangles.Add(2);

			mesh.vertices = vertices.ToArray();
			mesh.uv = uv.ToArray();
			mesh.triangles = triangles.ToArray();
			mesh.RecalculateNormals();

			meshFilter.sharedMesh = mesh;
		}
	}

	private void SetupMaterial() {
		if (meshRenderer.material == null) {
			Debug.Log("Material not setup correctly for transition.");
			return;
		}
		meshRenderer.material.mainTexture = intermediateTexture;
		meshRenderer.material.SetTexture("_Control", controlTexture);
		meshRenderer.material.SetFloat("_Transition", 0f);
		meshRenderer.material.SetFloat("_Falloff", falloff);
	}
}
