// Stand-in for the Unity engine (UnityEngine.Physics, RaycastHit): plain C# ray casts against the colliders' world shapes; not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Vector2 textureCoord { get; internal set; }
		public int triangleIndex { get; internal set; }

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}
	}

	// A ray that starts inside a box or sphere does not hit it, as in Unity.
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
		}

		// Nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (ray.direction.sqrMagnitude == 0f)
			{
				return hits.ToArray();
			}
			Collider.all.RemoveAll(c => c == null);
			foreach (Collider c in Collider.all.Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0).ToList())
			{
				RaycastHit hit;
				if (c.Cast(ray, maxDistance, out hit))
				{
					hits.Add(hit);
				}
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}
	}
}
