// Stand-in for the Unity engine (UnityEngine.Collider2D, BoxCollider2D, CircleCollider2D, PolygonCollider2D, Rigidbody2D): plain C# shapes in world space; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		internal static readonly List<Collider2D> all = new List<Collider2D>();
		private static int nextId;
		[NonSerialized]
		internal readonly int id = nextId++;

		public bool isTrigger;
		public Vector2 offset;

		public Collider2D()
		{
			all.Add(this);
		}

		public Bounds bounds
		{
			get { return WorldShape().bounds; }
		}

		// The first Rigidbody2D on this object or a parent.
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D body = t.GetComponent<Rigidbody2D>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		public bool OverlapPoint(Vector2 point)
		{
			return WorldShape().Contains(point);
		}

		internal bool Live
		{
			get { return this != null && gameObject != null && isActiveAndEnabled; }
		}

		internal virtual Shape2D WorldShape()
		{
			return Shape2D.Polygon(transform, new[] { offset });
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Shape2D WorldShape()
		{
			float x = size.x / 2f, y = size.y / 2f;
			return Shape2D.Polygon(transform, new[] { offset + new Vector2(-x, -y), offset + new Vector2(x, -y), offset + new Vector2(x, y), offset + new Vector2(-x, y) });
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Shape2D WorldShape()
		{
			Vector3 s = transform.lossyScale;
			return Shape2D.Circle(transform.TransformPoint(offset), radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

		internal override Shape2D WorldShape()
		{
			Vector2[] local = new Vector2[points.Length];
			for (int i = 0; i < local.Length; i++)
			{
				local[i] = points[i] + offset;
			}
			return Shape2D.Polygon(transform, local);
		}
	}

	/// <summary>
	/// Unlike Unity's Rigidbody2D, this one has no mass, velocity, gravity or forces and is never
	/// simulated; only its isKinematic flag is read.
	/// </summary>
	public class Rigidbody2D : Component
	{
		// A kinematic body gets trigger messages but no collision messages against other kinematic or static colliders.
		public bool isKinematic;
	}

	// A collider's shape in world space: a polygon (in order) or a circle, with its world bounds.
	internal struct Shape2D
	{
		public Vector2[] points;
		public Vector2 center;
		public float radius;
		public Bounds bounds;

		public static Shape2D Polygon(Transform t, Vector2[] local)
		{
			Vector3[] world = new Vector3[local.Length];
			Vector2[] flat = new Vector2[local.Length];
			for (int i = 0; i < local.Length; i++)
			{
				world[i] = t.TransformPoint(local[i]);
				flat[i] = world[i];
			}
			Bounds box = Bounds.FromPoints(world);
			return new Shape2D { points = flat, bounds = box, center = box.center };
		}

		public static Shape2D Circle(Vector3 center, float radius)
		{
			return new Shape2D { center = center, radius = radius, bounds = new Bounds(center, new Vector3(radius * 2f, radius * 2f, 0f)) };
		}

		public static Shape2D Rectangle(Vector2 a, Vector2 b)
		{
			Vector2 lo = new Vector2(Math.Min(a.x, b.x), Math.Min(a.y, b.y)), hi = new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y));
			Bounds box = new Bounds();
			box.SetMinMax(lo, hi);
			return new Shape2D { points = new[] { lo, new Vector2(hi.x, lo.y), hi, new Vector2(lo.x, hi.y) }, center = box.center, bounds = box };
		}

		private bool IsCircle { get { return points == null; } }

		private bool FlatBoundsOverlap(Shape2D o)
		{
			Vector3 a = bounds.min, b = bounds.max, c = o.bounds.min, d = o.bounds.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y;
		}

		public bool Contains(Vector2 p)
		{
			if (IsCircle)
			{
				return (p - center).sqrMagnitude <= radius * radius;
			}
			if (points.Length < 3)
			{
				return false;
			}
			bool inside = false;
			for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
			{
				Vector2 a = points[i], b = points[j];
				if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
				{
					inside = !inside;
				}
			}
			return inside || OnEdge(p);
		}

		private bool OnEdge(Vector2 p)
		{
			for (int i = 0; i < points.Length; i++)
			{
				if (SegmentDistance(p, points[i], points[(i + 1) % points.Length]) < 1e-5f)
				{
					return true;
				}
			}
			return false;
		}

		public bool Overlaps(Shape2D o)
		{
			if (!FlatBoundsOverlap(o))
			{
				return false;
			}
			if (IsCircle && o.IsCircle)
			{
				return (center - o.center).magnitude <= radius + o.radius;
			}
			if (IsCircle || o.IsCircle)
			{
				Shape2D c = IsCircle ? this : o, poly = IsCircle ? o : this;
				if (poly.Contains(c.center))
				{
					return true;
				}
				for (int i = 0; i < poly.points.Length; i++)
				{
					if (SegmentDistance(c.center, poly.points[i], poly.points[(i + 1) % poly.points.Length]) <= c.radius)
					{
						return true;
					}
				}
				return false;
			}
			for (int i = 0; i < points.Length; i++)
			{
				for (int j = 0; j < o.points.Length; j++)
				{
					if (SegmentsCross(points[i], points[(i + 1) % points.Length], o.points[j], o.points[(j + 1) % o.points.Length]))
					{
						return true;
					}
				}
			}
			return (o.points.Length > 0 && Contains(o.points[0])) || (points.Length > 0 && o.Contains(points[0]));
		}

		// Distance along the (unit) direction to where the ray enters the shape; 0 if it starts inside.
		public bool Cast(Vector2 origin, Vector2 dir, float maxDistance, out float distance, out Vector2 normal)
		{
			distance = float.PositiveInfinity;
			normal = -dir;
			if (Contains(origin))
			{
				distance = 0f;
				return true;
			}
			if (dir.sqrMagnitude == 0f)
			{
				return false;
			}
			if (IsCircle)
			{
				Vector2 m = origin - center;
				float b = Vector2.Dot(m, dir), c = m.sqrMagnitude - radius * radius, disc = b * b - c;
				if (b > 0f || disc < 0f)
				{
					return false;
				}
				distance = -b - (float)Math.Sqrt(disc);
				normal = (origin + dir * distance - center).normalized;
				return distance <= maxDistance;
			}
			for (int i = 0; i < points.Length; i++)
			{
				Vector2 a = points[i], e = points[(i + 1) % points.Length] - a;
				float den = dir.x * e.y - dir.y * e.x;
				if (Math.Abs(den) < 1e-12f)
				{
					continue;
				}
				Vector2 w = a - origin;
				float t = (w.x * e.y - w.y * e.x) / den, u = (w.x * dir.y - w.y * dir.x) / den;
				if (t >= 0f && u >= 0f && u <= 1f && t < distance)
				{
					distance = t;
					Vector2 n = new Vector2(-e.y, e.x).normalized;
					normal = Vector2.Dot(n, dir) > 0f ? -n : n;
				}
			}
			return distance <= maxDistance;
		}

		private static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
		{
			Vector2 ab = b - a;
			float len = ab.sqrMagnitude;
			float t = len > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / len) : 0f;
			return (p - (a + ab * t)).magnitude;
		}

		private static float Cross(Vector2 a, Vector2 b, Vector2 c)
		{
			return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
		}

		private static bool SegmentsCross(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
		{
			float d1 = Cross(c, d, a), d2 = Cross(c, d, b), d3 = Cross(a, b, c), d4 = Cross(a, b, d);
			if (((d1 > 0f && d2 < 0f) || (d1 < 0f && d2 > 0f)) && ((d3 > 0f && d4 < 0f) || (d3 < 0f && d4 > 0f)))
			{
				return true;
			}
			return (d1 == 0f && SegmentDistance(a, c, d) < 1e-6f) || (d2 == 0f && SegmentDistance(b, c, d) < 1e-6f)
				|| (d3 == 0f && SegmentDistance(c, a, b) < 1e-6f) || (d4 == 0f && SegmentDistance(d, a, b) < 1e-6f);
		}
	}
}
