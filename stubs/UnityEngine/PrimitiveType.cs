// Stand-in for the Unity engine (UnityEngine.PrimitiveType and what GameObject.CreatePrimitive adds): plain C# that builds real meshes; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType
	{
		Sphere = 0,
		Cube = 3
	}

	internal static class PrimitiveBuilder
	{
		// Adds a MeshFilter with the primitive's mesh, a MeshRenderer with a default material, and the matching collider.
		internal static void Build(GameObject go, PrimitiveType type)
		{
			Mesh mesh = type == PrimitiveType.Sphere ? Sphere(24, 16) : Cube();
			mesh.name = type.ToString();
			go.AddComponent<MeshFilter>().sharedMesh = mesh;
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "Default-Material" };
			if (type == PrimitiveType.Sphere)
				go.AddComponent<SphereCollider>();
			else
				go.AddComponent<BoxCollider>();
		}

		// Radius 0.5, in rings of latitude from the south pole to the north pole.
		static Mesh Sphere(int around, int rings)
		{
			var verts = new List<Vector3>();
			var uvs = new List<Vector2>();
			var tris = new List<int>();
			for (int r = 0; r <= rings; r++)
				for (int a = 0; a <= around; a++)
				{
					double lat = System.Math.PI * r / rings - System.Math.PI / 2, lon = 2 * System.Math.PI * a / around;
					verts.Add(new Vector3((float)(System.Math.Cos(lat) * System.Math.Cos(lon)), (float)System.Math.Sin(lat), (float)(System.Math.Cos(lat) * System.Math.Sin(lon))) * 0.5f);
					uvs.Add(new Vector2((float)a / around, (float)r / rings));
					if (r < rings && a < around)
					{
						int i = r * (around + 1) + a, up = i + around + 1;
						tris.AddRange(new[] { i, up, i + 1, i + 1, up, up + 1 });
					}
				}
			return Build(verts, uvs, tris);
		}

		// Side 1, four vertices per face so each face has its own uvs and normal.
		static Mesh Cube()
		{
			var verts = new List<Vector3>();
			var uvs = new List<Vector2>();
			var tris = new List<int>();
			Vector3[] normals = { Vector3.right, Vector3.left, Vector3.up, Vector3.down, Vector3.forward, Vector3.back };
			foreach (Vector3 n in normals)
			{
				Vector3 u = n.y != 0f ? Vector3.right : Vector3.up, v = Vector3.Cross(n, u);
				int first = verts.Count;
				for (int k = 0; k < 4; k++)
				{
					float su = k == 1 || k == 2 ? 0.5f : -0.5f, sv = k >= 2 ? 0.5f : -0.5f;
					verts.Add(n * 0.5f + u * su + v * sv);
					uvs.Add(new Vector2(su + 0.5f, sv + 0.5f));
				}
				tris.AddRange(new[] { first, first + 1, first + 2, first, first + 2, first + 3 });
			}
			return Build(verts, uvs, tris);
		}

		static Mesh Build(List<Vector3> verts, List<Vector2> uvs, List<int> tris)
		{
			var mesh = new Mesh();
			mesh.vertices = verts.ToArray();
			mesh.uv = uvs.ToArray();
			mesh.triangles = tris.ToArray();
			mesh.RecalculateNormals();
			return mesh;
		}
	}
}
