// Stand-in for the Unity engine (UnityEngine.GameObject): plain C# that does the real work; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeField = true, keepOnLoad, isAsset;
		readonly Transform cachedTransform;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		// An asset (prefab template) is never part of the scene: no messages, not found by Find.
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			cachedTransform = new Transform();
			Attach(cachedTransform);
			if (!asset)
				Engine.objects.Add(this);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public Transform transform
		{
			get { return cachedTransform; }
		}

		public bool activeSelf
		{
			get { return activeField; }
		}

		public bool activeInHierarchy
		{
			get { return activeField && (cachedTransform.parent == null || cachedTransform.parent.gameObject.activeInHierarchy); }
		}

		// Awake has run or will run: part of the live scene.
		internal bool InScene
		{
			get { return !destroyed && !isAsset && activeInHierarchy; }
		}

		public void SetActive(bool value)
		{
			if (activeField == value)
				return;
			if (value)
			{
				activeField = true;
				if (InScene)
					Engine.Activate(this);
			}
			else
			{
				List<GameObject> was = InScene ? Engine.Hierarchy(this).Where(g => g.activeInHierarchy).ToList() : null;
				activeField = false;
				if (was != null)
					Engine.Deactivate(was);
			}
		}

		public bool CompareTag(string value)
		{
			return tag == value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && GetComponent(t) == null)
						AddComponent(t);
			if (type == typeof(Transform))
				return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (InScene)
				Engine.Wake(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Engine.Hierarchy(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			PrimitiveBuilder.Build(go, type);
			return go;
		}

		// Name or path ("Parent/Child") over active scene objects.
		public static GameObject Find(string name)
		{
			// A leading slash is trimmed away, so "/Hand" matches any active object named Hand at
			// any depth, where Unity takes a leading slash to mean a root object.
			string[] path = name.Trim('/').Split('/');
			return Engine.objects.FirstOrDefault(g => g.InScene && MatchesPath(g.transform, path, path.Length - 1));
		}

		static bool MatchesPath(Transform t, string[] path, int i)
		{
			if (t == null || t.name != path[i])
				return false;
			return i == 0 || MatchesPath(t.parent, path, i - 1);
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that was never defined gives an empty array here, unlike Unity, which throws
			// an exception for it.
			return Engine.objects.Where(g => g.InScene && g.tag == tag).ToArray();
		}
	}
}
