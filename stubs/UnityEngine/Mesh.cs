// Stand-in for the Unity engine (UnityEngine.Mesh, MeshFilter): plain C# that keeps real geometry; not Unity's code.
using System.Linq;

namespace UnityEngine
{
	public class Mesh : Object
	{
		// Arrays are replaced, never changed in place, so copies of a mesh never share later changes.
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		int[][] subMeshes = { new int[0] };
		Bounds box;

		public Vector3[] vertices
		{
			get { return (Vector3[])verts.Clone(); }
			set
			{
				verts = (Vector3[])value.Clone();
				RecalculateBounds();
			}
		}

		public Vector3[] normals
		{
			get { return (Vector3[])norms.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])uvs.Clone(); }
			set { uvs = (Vector2[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return subMeshes.SelectMany(s => s).ToArray(); }
			set
			{
				if (Valid(value))
					subMeshes = new[] { (int[])value.Clone() };
			}
		}

		public int subMeshCount
		{
			get { return subMeshes.Length; }
			set
			{
				int[][] next = new int[value][];
				for (int i = 0; i < value; i++)
					next[i] = i < subMeshes.Length ? subMeshes[i] : new int[0];
				subMeshes = next;
			}
		}

		public Bounds bounds
		{
			get { return box; }
		}

		public void SetTriangles(int[] tris, int submesh)
		{
			if (submesh < 0 || submesh >= subMeshes.Length)
			{
				Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
				return;
			}
			if (!Valid(tris))
				return;
			int[][] next = (int[][])subMeshes.Clone();
			next[submesh] = (int[])tris.Clone();
			subMeshes = next;
		}

		bool Valid(int[] tris)
		{
			if (tris.Length % 3 == 0 && tris.All(i => i >= 0 && i < verts.Length))
				return true;
			Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
			return false;
		}

		public void Clear()
		{
			verts = norms = new Vector3[0];
			uvs = new Vector2[0];
			subMeshes = new int[subMeshes.Length][];
			for (int i = 0; i < subMeshes.Length; i++)
				subMeshes[i] = new int[0];
			box = default(Bounds);
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0)
			{
				box = default(Bounds);
				return;
			}
			Vector3 min = verts[0], max = verts[0];
			foreach (Vector3 v in verts)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			box = new Bounds((min + max) * 0.5f, max - min);
		}

		// Area-weighted face normals summed per vertex.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[verts.Length];
			foreach (int[] tris in subMeshes)
				for (int i = 0; i + 2 < tris.Length; i += 3)
				{
					Vector3 face = Vector3.Cross(verts[tris[i + 1]] - verts[tris[i]], verts[tris[i + 2]] - verts[tris[i]]);
					for (int k = 0; k < 3; k++)
						n[tris[i + k]] += face;
				}
			for (int i = 0; i < n.Length; i++)
				n[i] = n[i].normalized;
			norms = n;
		}

		// Sends the data to the GPU in Unity; there is no GPU here, and the data stays readable.
		public void UploadMeshData(bool markNoLongerReadable)
		{
		}

		internal Mesh Copy()
		{
			return new Mesh { name = name + " Instance", verts = verts, norms = norms, uvs = uvs, subMeshes = subMeshes, box = box };
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		Mesh instance;

		// The first read makes this filter's own copy of the shared mesh (a new mesh if there is none).
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null || !ReferenceEquals(sharedMesh, instance))
					sharedMesh = instance = sharedMesh == null ? new Mesh() : sharedMesh.Copy();
				return sharedMesh;
			}
			set { sharedMesh = instance = value; }
		}

		protected internal override void EngineCloned(Component source)
		{
			instance = null;
		}
	}
}
