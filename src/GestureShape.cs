/*
 * Lets the player trace along a shape and draws a strip up to how far they have traced. Each
 * frame, Update raycasts the pointer against touchCollider and reads the hit's U texture
 * coordinate as a progress percentage, accepting only small forward steps. _currentPercentage then
 * eases toward that accepted value. GenerateDrawMesh rebuilds the visible mesh from
 * completeDrawMesh, cut off at _currentPercentage, and moves touchSplash to the cut edge. Start
 * must add the mesh components before the first Update, and reaching 100 sets isComplete and stops
 * all further updates.
 */
using System.Collections.Generic;
using UnityEngine;

public class GestureShape : MonoBehaviour {
	public Collider touchCollider;
	public GameObject displayMesh;
	public Mesh completeDrawMesh;
	public LayerMask layerMask;
	public Material drawMat;

	public SpriteRenderer shapeSprite;
	public GameObject touchSplash;

	/// <summary>
	/// Largest forward jump, in percentage points, that one hit may make: with progress at 40 and
	/// the default of 5, a hit at 43 is accepted, while a hit at 46 or at 40 is ignored.
	/// </summary>
	public float maxIncrement = 5;

	private MeshRenderer meshRenderer;
	private MeshFilter meshFilter;

	private float _currentPercentage;
	public float CurrentPercentage {
		get {
			return _currentPercentage;
		}
	}

	/// <summary>
	/// Furthest progress the pointer has validly reached; _currentPercentage chases it in Update
	/// rather than jumping to it.
	/// </summary>
	private float _playerHitPercentage;
	private bool _complete;
	public bool isComplete {
		get {
			return _complete;
		}
	}

	private Vector3 centrePosition;
	private bool isTouchDown;

	void Start (){
		// The display mesh's filter and renderer are created here, so GenerateDrawMesh depends on
		// Start having run.
		meshFilter = displayMesh.AddComponent<MeshFilter>();
		meshRenderer = displayMesh.AddComponent<MeshRenderer>();

		// A new instance of drawMat, so this renderer's material can change without touching the
		// drawMat asset.
		meshRenderer.material = Object.Instantiate(drawMat);

		Color c = shapeSprite.color;
		// The shape sprite starts fully transparent.
		c.a = 0;
		shapeSprite.color = c;

		// Places the splash at the midpoint of the first two vertices, which form the start edge
		// of the strip.
		touchSplash.transform.position = displayMesh.transform.TransformPoint((completeDrawMesh.vertices[0] + completeDrawMesh.vertices[1]) / 2);
	}

	void Update () {
		// Nothing changes once the shape is complete or while time scale is zero.
		if (_complete || Time.timeScale == 0){
			return;
		}

		if (Input.GetMouseButton(0) || Input.touchCount > 0) {
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit[] hit = Physics.RaycastAll(pos, Camera.main.transform.forward, 100f, layerMask);

			if (hit != null && hit.Length > 0) {
				foreach (RaycastHit item in hit) {
					if (item.collider == touchCollider) {
						// The hit's U texture coordinate, 0 to 1, scaled to a 0-100 percentage
						// comparable with _currentPercentage.
						float hitPercentage = item.textureCoord.x * 100;
						// Only strictly forward hits within maxIncrement count, so touching a
						// point far ahead on the shape does not advance progress.
						if (hitPercentage > _currentPercentage && hitPercentage < _currentPercentage + maxIncrement){
							_playerHitPercentage = hitPercentage;

							// The sounds start once per press; isTouchDown is cleared again when
							// the pointer is released.
							if (isTouchDown == false){
								AudioManager.Play("trace_pattern_press_sfx");
								AudioManager.Play("trace_pattern_loop_sfx");

								isTouchDown = true;
							}
						}
					}
				}
			}
		}
		else if (_currentPercentage > 92 && _currentPercentage < 100){
			// With the pointer released past 92% but short of 100%, progress finishes on its own
			// at 20 points per second; for example, from 95 it reaches 100 in a quarter second.
			_currentPercentage += 20 * Time.deltaTime;
			if (_currentPercentage > 100){
				_currentPercentage = 100;
			}
		}
		else {
			if (isTouchDown){
				AudioManager.Stop("sfx_loop", false);

				isTouchDown = false;
			}
		}

		if (_currentPercentage < _playerHitPercentage){
			// Progress catches up with the accepted hit at 90 points per second and is clamped so
			// it never overshoots it.
			_currentPercentage += 90 * Time.deltaTime;

			if (_currentPercentage > _playerHitPercentage){
				_currentPercentage = _playerHitPercentage;
			}
		}

		// Completion also hides the splash, and _complete then makes Update return early on every
		// later frame.
		if (_currentPercentage >= 100 && !_complete){
			AudioManager.Stop("sfx_loop", false);
			touchSplash.SetActive(false);

			_complete = true;
		}

		GenerateDrawMesh();
	}

	/// <summary>
	/// Treats completeDrawMesh as a strip of vertex pairs (pair k at indices 2k and 2k+1) with U
	/// rising along the strip and six triangle indices per quad. It copies the full mesh, finds the
	/// first vertex whose U is at or past _currentPercentage, and keeps the geometry before that
	/// vertex's pair plus one partial quad ending at an interpolated edge. If no vertex lies past
	/// the progress, the whole mesh is shown.
	/// </summary>
	void GenerateDrawMesh() {
		Mesh mesh = meshFilter.mesh;

		List<Vector3> newVerts = new List<Vector3>();
		List<Vector2> newUVs = new List<Vector2>();
		List<int> newTriangles = new List<int>();

		newVerts.AddRange(completeDrawMesh.vertices);
		newUVs.AddRange(completeDrawMesh.uv);
		newTriangles.AddRange(completeDrawMesh.triangles);

		for (int i = 0; i < newVerts.Count; i++) {
			Vector2 a = newUVs[i];
			if (a.x * 100 < _currentPercentage){
				continue;
			}

			// Index of the first vertex of the pair that holds vertex i; i / 2 is integer
			// division, so i = 7 gives 6.
			int firstIndex = Mathf.FloorToInt(i / 2) * 2;

			// Progress has not passed the first pair, so nothing is drawn.
			if (firstIndex == 0){
				newVerts.Clear();
				newUVs.Clear();
				newTriangles.Clear();
				break;
			}

			// Cuts the triangle list to a multiple of six based on the first position j that
			// references the cut pair; for example, j = 13 keeps 6 * ((13 + 1) / 6) = 12 indices,
			// which is two quads.
			for (int j = 0; j < newTriangles.Count; j++) {
				if (newTriangles[j] == firstIndex){
					if (j == 0){
						newTriangles.Clear();
					}
					else {
						int clampAmount = 6 * Mathf.FloorToInt((j + 1) / 6);
						if (clampAmount < 0){
							clampAmount = 0;
						}

						newTriangles.RemoveRange(clampAmount, newTriangles.Count - clampAmount);
					}

					break;
				}
			}

			// The ratio places _currentPercentage between the previous pair's U and the cut pair's
			// U; with U values of 20 and 30 and progress at 25 it is 0.5, so the new edge sits
			// halfway between the two pairs.
			Vector2 prevUV = newUVs[firstIndex - 1];
			float prevU = prevUV.x * 100;
			float currentU = newUVs[firstIndex].x * 100;
			float ratio = (_currentPercentage- prevU) / (currentU - prevU);
			Vector3 lVert = Vector3.Lerp(newVerts[firstIndex - 2], newVerts[firstIndex], ratio);
			Vector3 rVert = Vector3.Lerp(newVerts[firstIndex - 1], newVerts[firstIndex + 1], ratio);
			// Vertices from the cut pair onward are replaced by the interpolated pair, which takes
			// indices firstIndex and firstIndex + 1.
			newVerts.RemoveRange(firstIndex, newVerts.Count - firstIndex);
			newVerts.Add(lVert);
			newVerts.Add(rVert);

			Vector2 lUV = Vector2.Lerp(newUVs[firstIndex - 2], newUVs[firstIndex], ratio);
			Vector2 rUV = Vector2.Lerp(newUVs[firstIndex - 1], newUVs[firstIndex + 1], ratio);
			newUVs.RemoveRange(firstIndex, newUVs.Count - firstIndex);
			newUVs.Add(lUV);
			newUVs.Add(rUV);

			// The splash follows the middle of the moving edge.
			touchSplash.transform.position = displayMesh.transform.TransformPoint((lVert + rVert) / 2);

			// Two triangles that close the quad between the previous pair and the new edge.
			newTriangles.Add(firstIndex - 1);
			newTriangles.Add(firstIndex);
			newTriangles.Add(firstIndex - 2);
			newTriangles.Add(firstIndex + 1);
			newTriangles.Add(firstIndex);
			newTriangles.Add(firstIndex - 1);

			break;
		}

		mesh.vertices = newVerts.ToArray();
		mesh.uv = newUVs.ToArray();
		mesh.triangles = newTriangles.ToArray();
	}
}
