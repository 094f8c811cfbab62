/*
 * Start builds a mesh of eight vertices laid out along a 3 by 1 strip, with two sub-meshes of one
 * quad each: vertices 0 to 3 cover x 0 to 1 and vertices 4 to 7 cover x 2 to 3, leaving the middle
 * unfilled. The object needs a MeshFilter.
 */
using UnityEngine;

public class TwoQuadsOneMesh : MonoBehaviour {

	// Use this for initialization
	public void Start () {
		Mesh mesh = new Mesh ();
		mesh.name = "TwoSubMeshes";

		MeshFilter mf = GetComponent<MeshFilter> ();
		mf.mesh = mesh;
		mesh.Clear ();

		mesh.subMeshCount = 2;
		Vector3[] verts = new Vector3[8];
		verts[0] = new Vector3 (0, 0, 0);
		verts[1] = new Vector3 (0, 1, 0);
		verts[2] = new Vector3 (1, 0, 0);
		verts[3] = new Vector3 (1, 1, 0);
		verts[4] = new Vector3 (2, 0, 0);
		verts[5] = new Vector3 (2, 1, 0);
		verts[6] = new Vector3 (3, 0, 0);
		verts[7] = new Vector3 (3, 1, 0);

		mesh.vertices = verts;

		int i = 0;
		int[] tris = new int[6];
		
		// The order 0,1,3 then 0,3,2 winds clockwise as seen from negative z, which Unity renders
		// as the front face.
		tris[0] = i;
		tris[1] = i + 1;
		tris[2] = i + 3;
		
		tris[3] = i;
		tris[4] = i + 3;
		tris[5] = i + 2;
		
		mesh.SetTriangles (tris, 0);
		
		// The second quad uses verts 4 to 7.
		i += 4;
		
		tris[0] = i;
		tris[1] = i + 1;
		tris[2] = i + 3;
		
		tris[3] = i;
		tris[4] = i + 3;
		tris[5] = i + 2;
		
		mesh.SetTriangles (tris, 1);

		mesh.UploadMeshData (false);
	}

}
