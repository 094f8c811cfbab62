/*
 * Each LateUpdate casts a row of parallel 2D rays from the object's bottom edge against the
 * Collectable layer, aimed by rayAngle or optionally away from an object named LightSource. The
 * hit points become a strip mesh on a separate ShadowMesh object. Awake creates that object, the
 * mesh and the vertex list, OnEnable reruns Awake when setup was skipped, and OnDestroy frees
 * them. A central height ray can narrow the strip the farther the ground is. The strip is split
 * into sub-meshes where consecutive hits jump, so the shadow is not stretched across separate
 * surfaces.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShadowCaster : MonoBehaviour {
	
	public float rayAngle;
	public float rayDistance = 15f;
	public int numOfRays = 10;
	public float meshSurfaceOffset;
	public float meshWidth = 0.5f;
	public bool setRayAngleBasedOnLightSource;
	public Material material;
	public Transform leftOriginTransform;
	public Transform rightOriginTransform;

    [Header("Shadow scale by height")]
	public bool enableShadowScaleByHeight = true;
	public float maxHeightRay = 100;
	public float heightScaleMin = 0.25f;
	public float heightScaleMax = 1.25f;
	public float subMeshAngleLimit = 45f;
	public float subMeshDistanceLimit = 1f;

	[Header("Debug")]
	public bool showDebugSpheres;
	public bool showShadowRays;
	public bool showHeightRay;
	
	protected GameObject meshGO;
	protected MeshRenderer meshRenderer;
	protected Mesh mesh;
	protected List<Vector3> verts;
	protected Transform lightSourceTransform;
	protected GameObject leftDebugSphere;
	protected GameObject rightDebugSphere;

	/// <summary>
	/// A disabled component skips setup until OnEnable, so meshGO and verts stay null until then.
	/// </summary>
	public void Awake() {
		if (!enabled)
			return;

		meshGO = new GameObject("ShadowMesh");
		meshRenderer = meshGO.AddComponent<MeshRenderer>();
		MeshFilter mf = meshGO.AddComponent<MeshFilter>();
		mesh = new Mesh();
		mesh.name = "DynamicShadowMesh";
		mf.mesh = mesh;
		meshRenderer.material = material;
		
		verts = new List<Vector3>();
		
		// Looked up by name once. If no such object exists, rayAngle keeps its inspector value.
		GameObject lightSourceGO = GameObject.Find("LightSource");
		if(lightSourceGO != null) {
			lightSourceTransform = lightSourceGO.transform;
		}
		
		if(setRayAngleBasedOnLightSource) {
			UpdateRayAngleByLightSource();
		}
	}
	
	public void OnEnable() {
		if (meshGO == null)
			Awake();
	}
	
	public void OnDestroy()
	{
		Destroy(mesh);
		mesh = null;
		Destroy(meshGO);
		Destroy(leftDebugSphere);
		Destroy(rightDebugSphere);
	}
	
	public void LateUpdate () {
		if(setRayAngleBasedOnLightSource) {
			UpdateRayAngleByLightSource();
		}

		// rayAngle rotates straight down around z. At 0 the rays point straight down, and positive
		// values turn them counter-clockwise.
		Vector3 rayDir = Quaternion.Euler(0, 0, rayAngle) * Vector3.down;
		Vector3 originLeft = Vector3.zero;
		Vector3 originRight = Vector3.zero;

		if (leftOriginTransform != null) {
			originLeft = leftOriginTransform.position;
		} else {
			// Without origin transforms, the origins are the bottom corners of a box whose size is
			// taken from localScale.
			originLeft = new Vector3(
					transform.position.x - transform.localScale.x * 0.5f, 
					transform.position.y - transform.localScale.y * 0.5f, 
					transform.position.z);
		}

		if (rightOriginTransform != null)
		{
			originRight = rightOriginTransform.position;
		} else {
			originRight = new Vector3(
					transform.position.x + transform.localScale.x * 0.5f,
					transform.position.y - transform.localScale.y * 0.5f,
					transform.position.z);
		}

		Vector3 widthToShadowCast = originRight - originLeft;
		
		if(enableShadowScaleByHeight) {
			float heightScale = 1;
			Vector3 heightOrigin = new Vector3(
					transform.position.x,
					transform.position.y - transform.localScale.y * 0.5f,
					transform.position.z);
			RaycastHit2D heightHit = Physics2D.Raycast(heightOrigin, rayDir, maxHeightRay, 1 << LayerMask.NameToLayer("Collectable"));
			
			if(showHeightRay) {
				Debug.DrawRay(heightOrigin, rayDir * maxHeightRay, Color.green);
			}
			
			if(heightHit.collider != null) {
				float heightBetweenShadowCaster = transform.position.y - heightHit.point.y;
				// Height is measured from the object's centre to the hit. With the defaults, 0
				// gives 1.25, 50 gives 0.75, and 100 or more gives 0.25.
				heightScale = Mathf.Lerp(heightScaleMax, heightScaleMin, heightBetweenShadowCaster / maxHeightRay);
			}
			
			Vector3 rayOriginMidPoint = (originLeft + originRight) * 0.5f;
			
			// The width is rescaled around the midpoint, so the shadow stays centred under the
			// caster.
			originLeft = rayOriginMidPoint - widthToShadowCast * 0.5f * heightScale;
			originRight = rayOriginMidPoint + widthToShadowCast * 0.5f * heightScale;
			widthToShadowCast = originRight - originLeft;
        }

		// numOfRays must be at least 2. With 10 rays the step is a ninth of the width, so the
		// first and last rays land exactly on the two origins.
		Vector3 originStep = widthToShadowCast / (numOfRays - 1);
		verts.Clear();
		
		bool isHit = false;
		for(int i = 0; i < numOfRays; i++) {
			Vector3 rayOrigin = originLeft + i * originStep;
			
			RaycastHit2D rayHit = Physics2D.Raycast(rayOrigin, rayDir, rayDistance, 1 << LayerMask.NameToLayer("Collectable"));

			if(showShadowRays) {
				Debug.DrawRay(rayOrigin, rayDir * rayDistance, Color.red);
			}

			if(showDebugSpheres) {
				if(i == 0) {
					UpdateDebugSphere(rayHit, ref leftDebugSphere);
				}
				if(i == numOfRays - 1) {
					UpdateDebugSphere(rayHit, ref rightDebugSphere);
				}
			}
			
			if(rayHit.collider != null) {
				isHit = true;
				
				// Each hit adds a pair of vertices: the surface point pushed meshSurfaceOffset
				// along the ray, then a point meshWidth farther on, both 2 units in front of the
				// caster. meshGO is never moved from the origin, so the world-space points work
				// directly as mesh vertices.
				Vector2 normalDir = new Vector2(rayDir.normalized.x, rayDir.normalized.y);
				
				Vector2 v1 = rayHit.point + normalDir * meshSurfaceOffset;
				verts.Add(new Vector3(v1.x, v1.y, transform.position.z - 2));
				
				Vector2 v2 = rayHit.point + normalDir * meshSurfaceOffset + normalDir * meshWidth;
				verts.Add(new Vector3(v2.x, v2.y, transform.position.z - 2));
			}
		}

		// At least two hits (four vertices) are needed to form a quad; otherwise the shadow object
		// is hidden.
		if (isHit && verts.Count >= 4) {
			meshGO.SetActive(true);
			BuildShadowMesh();
		} else {
			meshGO.SetActive(false);
		}
	}

	protected void BuildShadowMesh() {
		mesh.Clear();
	
		mesh.vertices = verts.ToArray();

		GenerateSubMeshes();
		mesh.uv = GenerateUVs(verts.Count);

		// Passing false keeps the mesh readable, so it can be cleared and rebuilt again next
		// frame.
		mesh.UploadMeshData(false);
	}

	/// <summary>
	/// Walks the vertex pairs and starts a new group when the step from the previous surface point
	/// turns by subMeshAngleLimit degrees or more, or is at least subMeshDistanceLimit long. The
	/// first pair's step is a zero vector, which Vector3.Angle treats as 0 degrees.
	/// </summary>
	protected void GenerateSubMeshes() {
		
		int vertsIndex = 0;
		
		Vector3 prevVert       = verts[0];
		Vector3 prevNormVector = verts[1] - verts[0];
		
		List<List<Vector3>> meshList = new List<List<Vector3>>();
		List<Vector3> newMesh = new List<Vector3>();
		while (vertsIndex < verts.Count){
			Vector3 tL  = verts[vertsIndex];
			Vector3 tR = verts[vertsIndex + 1];
			Vector3 normVector = prevVert - tL;
			Debug.DrawRay (tL, normVector, Color.blue);
			float deltaAngle = Vector3.Angle (prevNormVector, normVector);
			float deltaPos = normVector.magnitude;

			// No split happens before the third pair or on the last pair, so the first and last
			// groups keep at least two pairs. A middle group of a single pair yields zero
			// triangles.
			if (vertsIndex >= 4 && vertsIndex < verts.Count - 2){
				if (Mathf.Abs (deltaAngle) >= subMeshAngleLimit || deltaPos >= subMeshDistanceLimit){
					meshList.Add (newMesh);
					newMesh = new List<Vector3>();
				}
			}
			newMesh.Add (tL);
			newMesh.Add (tR);

			prevVert        = tL;
			prevNormVector  = normVector;
			vertsIndex = vertsIndex + 2;
		}
		meshList.Add (newMesh);

		mesh.subMeshCount = meshList.Count;
		Material[] materials = new Material[mesh.subMeshCount];
		for (int i = 0; i < materials.Length; i++){
			materials[i] = material;
		}
		meshRenderer.materials = materials;

		// Each quad joins pairs (v, v+1) and (v+2, v+3). The extra step of 2 after each group
		// keeps any quad from bridging a split. For example, 8 vertices split in half give indices
		// 0,3,1,0,2,3, then 4,7,5,4,6,7.
		vertsIndex = 0;
		for (int j = 0; j < meshList.Count; j++){
			List<Vector3> subVerts = meshList[j];

			int[] subTris = new int[(subVerts.Count - 2) * 3];

			for (int i = 0; i < subTris.Length; i += 6) {
				subTris[i] = vertsIndex;
				subTris[i + 1] = vertsIndex + 3;
				subTris[i + 2] = vertsIndex + 1;
				
				subTris[i + 3] = vertsIndex;
				subTris[i + 4] = vertsIndex + 2;
				subTris[i + 5] = vertsIndex + 3;
				vertsIndex = vertsIndex + 2;
			}
			mesh.SetTriangles(subTris, j);
			vertsIndex = vertsIndex + 2;
		}
	}

	/// <summary>
	/// Uses the same quad-strip indexing, but over one unbroken strip. Six vertices give 12
	/// indices: 0,3,1,0,2,3,2,5,3,2,4,5.
	/// </summary>
	protected int[] GenerateTriangles (int vertCount) {
		int[] tris = new int[(vertCount - 2) * 3];
		int vertIndex = 0;
		for (int i = 0; i < tris.Length; i += 6) {
			tris [i] = vertIndex;
			tris [i + 1] = vertIndex + 3;
			tris [i + 2] = vertIndex + 1;
			
			tris [i + 3] = vertIndex;
			tris [i + 4] = vertIndex + 2;
			tris [i + 5] = vertIndex + 3;
			vertIndex = vertIndex + 2;
		}
		
		return tris;
	}
	
	/// <summary>
	/// u advances by 1 divided by the number of pairs, and v is 1 on the surface vertex and 0 on
	/// the outer one. With 6 vertices, u runs 0, 0.333, 0.667, so the last pair never reaches 1.
	/// </summary>
	protected Vector2[] GenerateUVs (int vertCount) {
		Vector2[] uvs = new Vector2[vertCount];

		float step = 1.0f / (vertCount * 0.5f);
		float xPos = 0f;
		for (int i = 0; i < vertCount; i += 2) {
			uvs [i] = new Vector2 (xPos, 1f);
			uvs [i + 1] = new Vector2 (xPos, 0f);
			xPos += step;
		}
		
		return uvs;
	}

	protected void UpdateRayAngleByLightSource() {
		if(lightSourceTransform != null) {
			Vector3 lightRayDir = lightSourceTransform.position - transform.position;
			// Vector3.Angle is unsigned, and the sign is flipped when the light is to the right. A
			// light up and to the left gives +45, which rotates down toward down-right, away from
			// the light.
			rayAngle = Vector3.Angle(Vector3.up, lightRayDir);
			if(lightSourceTransform.position.x > transform.position.x) {
				rayAngle = -rayAngle;
			}
		}
	}
	
	/// <summary>
	/// The sphere is created on the first hit and written back through ref into the caller's field.
	/// A miss only hides it.
	/// </summary>
	protected void UpdateDebugSphere(RaycastHit2D rayHit, ref GameObject debugSphere) {
		
		if(rayHit.collider != null) {
			if(debugSphere == null) {
				debugSphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				debugSphere.transform.localScale = Vector3.one * 0.25f;
			}			
			if(debugSphere.activeSelf == false) {
				debugSphere.SetActive(true);
			}
			debugSphere.transform.position = rayHit.point;
		} else {
			if(debugSphere != null) {
				debugSphere.SetActive(false);
			}
		}
	}
}
