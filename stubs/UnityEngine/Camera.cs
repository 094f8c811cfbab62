// Stand-in for the Unity engine (UnityEngine.Camera, GeometryUtility): plain C# that does the real projection maths; not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// Looks along its transform's +z; a screen point's z is the distance in front of the camera, as in Unity.
	public class Camera : Behaviour
	{
		private static readonly List<Camera> cameras = new List<Camera>();

		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public Camera()
		{
			cameras.Add(this);
		}

		private static IEnumerable<Camera> Live
		{
			get
			{
				cameras.RemoveAll(c => c == null);
				return cameras.Where(c => c.gameObject != null && c.isActiveAndEnabled);
			}
		}

		public static Camera main
		{
			get { return Live.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
		}

		public static Camera[] allCameras
		{
			get { return Live.ToArray(); }
		}

		public static int allCamerasCount
		{
			get { return Live.Count(); }
		}

		public Rect pixelRect
		{
			get
			{
				float x = Mathf.Clamp01(rect.x), y = Mathf.Clamp01(rect.y);
				float w = Mathf.Clamp01(rect.x + rect.width) - x, h = Mathf.Clamp01(rect.y + rect.height) - y;
				return new Rect(x * Screen.width, y * Screen.height, w * Screen.width, h * Screen.height);
			}
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		/// <summary>
		/// Here aspect can only be read from pixelRect; Unity also lets code set it.
		/// </summary>
		public float aspect
		{
			get
			{
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
		}

		// Half the view's height at the given distance.
		private float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * distance;
		}

		public Vector3 ViewportToWorldPoint(Vector3 viewport)
		{
			float h = HalfHeight(viewport.z);
			Vector3 local = new Vector3((viewport.x * 2f - 1f) * h * aspect, (viewport.y * 2f - 1f) * h, viewport.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			return new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		// Starts on the near plane; along the view direction when orthographic, away from the eye otherwise.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
		}
	}

	public static class GeometryUtility
	{
		// Left, right, bottom, top, near, far; normals point into the frustum.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			float n = camera.nearClipPlane, f = camera.farClipPlane;
			Vector3 lbn = camera.ViewportToWorldPoint(new Vector3(0f, 0f, n)), rtn = camera.ViewportToWorldPoint(new Vector3(1f, 1f, n));
			Vector3 lbf = camera.ViewportToWorldPoint(new Vector3(0f, 0f, f)), rtf = camera.ViewportToWorldPoint(new Vector3(1f, 1f, f));
			Vector3 ltn = camera.ViewportToWorldPoint(new Vector3(0f, 1f, n)), rbf = camera.ViewportToWorldPoint(new Vector3(1f, 0f, f));
			Vector3 inside = (lbn + rtf) * 0.5f;
			return new[]
			{
				Through(lbn, ltn, lbf, inside),
				Through(rtn, rtf, rbf, inside),
				Through(lbn, lbf, rbf, inside),
				Through(rtn, ltn, rtf, inside),
				Through(lbn, rtn, ltn, inside),
				Through(lbf, rtf, rbf, inside)
			};
		}

		private static Plane Through(Vector3 a, Vector3 b, Vector3 c, Vector3 inside)
		{
			Vector3 normal = Vector3.Cross(b - a, c - a);
			if (Vector3.Dot(normal, inside - a) < 0f)
			{
				normal = -normal;
			}
			return new Plane(normal, a);
		}

		// False only when the box lies wholly behind one of the planes.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane p in planes)
			{
				Vector3 n = p.normal, c = bounds.center, e = bounds.extents;
				float r = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
				if (p.GetDistanceToPoint(c) + r < 0f)
				{
					return false;
				}
			}
			return true;
		}
	}
}
