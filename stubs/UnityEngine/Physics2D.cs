// Stand-in for the Unity engine (UnityEngine.Physics2D, RaycastHit2D, Collision2D, ContactPoint2D): plain C# queries and overlap messages; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float distance { get; internal set; }

		// The attached rigidbody's transform if there is one, else the collider's.
		public Transform transform
		{
			get
			{
				if (collider == null)
				{
					return null;
				}
				Rigidbody2D body = collider.attachedRigidbody;
				return body != null ? body.transform : collider.transform;
			}
		}

		public static implicit operator bool(RaycastHit2D hit)
		{
			return hit.collider != null;
		}
	}

	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
	}

	// As received by otherCollider's object: collider is the other one, normals point towards otherCollider.
	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
	}

	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		private static HashSet<long> touching = new HashSet<long>();

		private static List<Collider2D> Live(int layerMask)
		{
			Collider2D.all.RemoveAll(c => c == null);
			return Collider2D.all.Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();
		}

		// A zero direction is a point query: the colliders under origin, at distance 0.
		// Equal distances are ordered by z, nearest to a camera looking down +z first.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			Vector2 dir = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Live(layerMask))
			{
				float d;
				Vector2 normal;
				if (c.WorldShape().Cast(origin, dir, distance, out d, out normal))
				{
					hits.Add(new RaycastHit2D { collider = c, point = origin + dir * d, normal = normal, distance = d });
				}
			}
			return hits.OrderBy(h => h.distance).ThenBy(h => h.collider.transform.position.z).ToArray();
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			return OverlapPointAll(point, layerMask).FirstOrDefault();
		}

		// Ordered by z, nearest to a camera looking down +z first.
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			return Live(layerMask).Where(c => c.OverlapPoint(point)).OrderBy(c => c.transform.position.z).ToArray();
		}

		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
		{
			Shape2D area = Shape2D.Rectangle(pointA, pointB);
			return Live(layerMask).Where(c => c.WorldShape().Overlaps(area)).ToArray();
		}

		internal static void ResetState()
		{
			touching.Clear();
		}

		// Called by Engine.Step after Update. Pairs need a Rigidbody2D on at least one side (not the same body);
		// a trigger on either side sends OnTriggerEnter2D once on entering, otherwise (with a non-kinematic body)
		// OnCollisionEnter2D on the first frame and OnCollisionStay2D after, to both objects.
		public static void StepFrame()
		{
			List<Collider2D> live = Live(AllLayers);
			Shape2D[] shapes = live.Select(c => c.WorldShape()).ToArray();
			Rigidbody2D[] bodies = live.Select(c => c.attachedRigidbody).ToArray();
			HashSet<long> now = new HashSet<long>();
			List<Action> messages = new List<Action>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Rigidbody2D bi = bodies[i], bj = bodies[j];
					if ((bi == null && bj == null) || (bi != null && bi == bj) || !shapes[i].Overlaps(shapes[j]))
					{
						continue;
					}
					Collider2D a = live[i], b = live[j];
					long key = ((long)Math.Min(a.id, b.id) << 32) | (uint)Math.Max(a.id, b.id);
					bool entering = !touching.Contains(key);
					if (a.isTrigger || b.isTrigger)
					{
						now.Add(key);
						if (entering)
						{
							messages.Add(() => Send(a, "OnTriggerEnter2D", b));
							messages.Add(() => Send(b, "OnTriggerEnter2D", a));
						}
					}
					else if ((bi != null && !bi.isKinematic) || (bj != null && !bj.isKinematic))
					{
						now.Add(key);
						string name = entering ? "OnCollisionEnter2D" : "OnCollisionStay2D";
						Collision2D toA = Contact(a, shapes[i], b, shapes[j]), toB = Contact(b, shapes[j], a, shapes[i]);
						messages.Add(() => Send(a, name, toA));
						messages.Add(() => Send(b, name, toB));
					}
				}
			}
			touching = now;
			foreach (Action message in messages)
			{
				message();
			}
		}

		// Sent to the collider's object and, if different, to its rigidbody's object.
		private static void Send(Collider2D c, string message, object arg)
		{
			if (c == null)
			{
				return;
			}
			GameObject target = c.gameObject;
			Rigidbody2D body = c.attachedRigidbody;
			target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (body != null && body.gameObject != target)
			{
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			}
		}

		// One contact at the middle of the overlap; its normal points from other towards self,
		// along the axis of least overlap (or between the centres for two circles).
		private static Collision2D Contact(Collider2D self, Shape2D mine, Collider2D other, Shape2D theirs)
		{
			Vector2 normal, point;
			if (mine.points == null && theirs.points == null)
			{
				normal = (mine.center - theirs.center).normalized;
				point = theirs.center + normal * theirs.radius;
			}
			else
			{
				Vector3 lo = Vector3.Max(mine.bounds.min, theirs.bounds.min), hi = Vector3.Min(mine.bounds.max, theirs.bounds.max);
				point = (lo + hi) * 0.5f;
				Vector2 away = (Vector2)mine.bounds.center - (Vector2)theirs.bounds.center;
				normal = hi.x - lo.x < hi.y - lo.y ? new Vector2(away.x < 0f ? -1f : 1f, 0f) : new Vector2(0f, away.y < 0f ? -1f : 1f);
			}
			ContactPoint2D contact = new ContactPoint2D { point = point, normal = normal, collider = other, otherCollider = self };
			return new Collision2D { collider = other, otherCollider = self, contacts = new[] { contact } };
		}
	}
}
