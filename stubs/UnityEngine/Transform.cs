// Stand-in for the Unity engine (UnityEngine.Transform): plain C# that does the real work; not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentField;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentField; }
			set { SetParent(value, true); }
		}

		// Parenting without messages, while a hierarchy is being built.
		internal void AttachRaw(Transform newParent)
		{
			parentField = newParent;
			newParent.children.Add(this);
		}

		public void SetParent(Transform newParent)
		{
			SetParent(newParent, true);
		}

		// worldPositionStays keeps the world pose; otherwise the local values are kept.
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentField)
				return;
			for (Transform p = newParent; p != null; p = p.parentField)
				if (p == this)
					return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = go.InScene;
			List<GameObject> wasLive = wasActive ? Engine.Hierarchy(go).Where(g => g.activeInHierarchy).ToList() : null;
			if (parentField != null)
				parentField.children.Remove(this);
			parentField = newParent;
			if (newParent != null)
				newParent.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (wasActive && !go.InScene)
				Engine.Deactivate(wasLive);
			else if (!wasActive && go.InScene)
				Engine.Activate(go);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Vector3 position
		{
			get { return parentField == null ? localPosition : parentField.TransformPoint(localPosition); }
			set { localPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentField == null ? localRotation : parentField.rotation * localRotation; }
			set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = parentField == null ? Vector3.one : parentField.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * new Vector3(0f, 0f, 1f); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			return parentField == null ? local : parentField.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentField != null)
				p = parentField.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
		}

		// Rotates so that forward points at target and up is as close to worldUp as possible.
		public void LookAt(Vector3 target, Vector3 worldUp)
		{
			Vector3 f = Normal(target - position);
			if (f.x == 0f && f.y == 0f && f.z == 0f)
				return;
			Vector3 r = Normal(Cross(worldUp, f));
			if (r.x == 0f && r.y == 0f && r.z == 0f)
				r = Normal(Cross(new Vector3(0f, 0f, 1f) == f ? new Vector3(1f, 0f, 0f) : new Vector3(0f, 1f, 0f), f));
			Vector3 u = Cross(f, r);
			rotation = FromBasis(r, u, f);
		}

		static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		static Vector3 Normal(Vector3 v)
		{
			float m = (float)System.Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
			return m < 1e-6f ? new Vector3(0f, 0f, 0f) : new Vector3(v.x / m, v.y / m, v.z / m);
		}

		// Quaternion of the rotation matrix whose columns are r, u, f.
		static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
		{
			float t = r.x + u.y + f.z;
			var q = new Quaternion();
			if (t > 0f)
			{
				float s = (float)System.Math.Sqrt(t + 1f) * 2f;
				q.w = 0.25f * s; q.x = (u.z - f.y) / s; q.y = (f.x - r.z) / s; q.z = (r.y - u.x) / s;
			}
			else if (r.x > u.y && r.x > f.z)
			{
				float s = (float)System.Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
				q.w = (u.z - f.y) / s; q.x = 0.25f * s; q.y = (u.x + r.y) / s; q.z = (f.x + r.z) / s;
			}
			else if (u.y > f.z)
			{
				float s = (float)System.Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
				q.w = (f.x - r.z) / s; q.x = (u.x + r.y) / s; q.y = 0.25f * s; q.z = (f.y + u.z) / s;
			}
			else
			{
				float s = (float)System.Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
				q.w = (r.y - u.x) / s; q.x = (f.x + r.z) / s; q.y = (f.y + u.z) / s; q.z = 0.25f * s;
			}
			return q;
		}

		public int childCount
		{
			get { return children.Count; }
		}

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException.
		/// </summary>
		public Transform GetChild(int index)
		{
			return children[index];
		}

		// Path of child names, e.g. "Door/Bound".
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild(string path)
		{
			return Find(path);
		}

		public bool IsChildOf(Transform other)
		{
			for (Transform t = this; t != null; t = t.parentField)
				if (t == other)
					return true;
			return false;
		}
	}
}
