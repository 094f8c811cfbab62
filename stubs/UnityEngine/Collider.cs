// Stand-in for the Unity engine (UnityEngine.Collider, BoxCollider, SphereCollider, MeshCollider): plain C# shapes in world space; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal static readonly List<Collider> all = new List<Collider>();

		public bool enabled = true;
		public bool isTrigger;

		public Collider()
		{
			all.Add(this);
		}

		public Bounds bounds
		{
			get { return WorldBounds(); }
		}

		internal bool Live
		{
			get { return this != null && gameObject != null && enabled && gameObject.InScene; }
		}

		internal virtual Bounds WorldBounds()
		{
			return new Bounds(transform.position, Vector3.zero);
		}

		// The nearest hit of a unit-direction ray that starts outside the shape.
		internal virtual bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			return false;
		}

		// A local-space normal to world space (inverse transpose of rotation and scale).
		protected Vector3 WorldNormal(Vector3 local)
		{
			Vector3 s = transform.lossyScale;
			return (transform.rotation * new Vector3(local.x / s.x, local.y / s.y, local.z / s.z)).normalized;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Bounds WorldBounds()
		{
			Vector3[] corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
			{
				Vector3 sign = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				corners[i] = transform.TransformPoint(center + Vector3.Scale(size, sign));
			}
			return Bounds.FromPoints(corners);
		}

		// Slab test in local space: the transform is affine, so the local parameter is the world distance.
		internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
					{
						return false;
					}
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2)
				{
					float t = t1; t1 = t2; t2 = t;
				}
				if (t1 > enter)
				{
					enter = t1;
					axis = i;
				}
				exit = Math.Min(exit, t2);
			}
			if (axis < 0 || enter > exit || enter < 0f || enter > maxDistance)
			{
				return false;
			}
			Vector3 n = Vector3.zero;
			n[axis] = d[axis] > 0f ? -1f : 1f;
			hit = new RaycastHit { collider = this, distance = enter, point = ray.GetPoint(enter), normal = WorldNormal(n) };
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		private float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		internal override Bounds WorldBounds()
		{
			float r = WorldRadius;
			return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
		}

		internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 c = transform.TransformPoint(center), m = ray.origin - c;
			float r = WorldRadius, b = Vector3.Dot(m, ray.direction), k = m.sqrMagnitude - r * r, disc = b * b - k;
			if (k <= 0f || b > 0f || disc < 0f)
			{
				return false;
			}
			float t = -b - (float)Math.Sqrt(disc);
			if (t > maxDistance)
			{
				return false;
			}
			Vector3 p = ray.GetPoint(t);
			hit = new RaycastHit { collider = this, distance = t, point = p, normal = (p - c).normalized };
			return true;
		}
	}

	// Hit on either side of the mesh's triangles; textureCoord interpolates the mesh's uv at the hit point.
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override Bounds WorldBounds()
		{
			Vector3[] v = sharedMesh != null ? sharedMesh.vertices : new Vector3[0];
			if (v.Length == 0)
			{
				return new Bounds(transform.position, Vector3.zero);
			}
			for (int i = 0; i < v.Length; i++)
			{
				v[i] = transform.TransformPoint(v[i]);
			}
			return Bounds.FromPoints(v);
		}

		internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			if (sharedMesh == null)
			{
				return false;
			}
			Vector3[] v = sharedMesh.vertices;
			int[] tris = sharedMesh.triangles;
			Vector2[] uv = sharedMesh.uv;
			for (int i = 0; i < v.Length; i++)
			{
				v[i] = transform.TransformPoint(v[i]);
			}
			float best = maxDistance;
			bool found = false;
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				Vector3 a = v[tris[i]], e1 = v[tris[i + 1]] - a, e2 = v[tris[i + 2]] - a;
				Vector3 p = Vector3.Cross(ray.direction, e2);
				float det = Vector3.Dot(e1, p);
				if (Math.Abs(det) < 1e-12f)
				{
					continue;
				}
				Vector3 s = ray.origin - a, q = Vector3.Cross(s, e1);
				float u = Vector3.Dot(s, p) / det, w = Vector3.Dot(ray.direction, q) / det, t = Vector3.Dot(e2, q) / det;
				if (u < 0f || w < 0f || u + w > 1f || t < 0f || t > best)
				{
					continue;
				}
				best = t;
				found = true;
				Vector3 n = Vector3.Cross(e1, e2).normalized;
				Vector2 coord = Vector2.zero;
				if (uv.Length == v.Length)
				{
					coord = uv[tris[i]] * (1f - u - w) + uv[tris[i + 1]] * u + uv[tris[i + 2]] * w;
				}
				// The normal is flipped to face the ray, so a back-face hit still counts. Unity's
				// raycast skips back faces unless Physics.queriesHitBackfaces is set.
				hit = new RaycastHit { collider = this, distance = t, point = ray.GetPoint(t), normal = Vector3.Dot(n, ray.direction) > 0f ? -n : n, textureCoord = coord, triangleIndex = i / 3 };
			}
			return found;
		}
	}
}
