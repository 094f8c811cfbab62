// Stand-in for the Unity engine (UnityEngine.Component): plain C# that does the real work; not Unity's code.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go.transform; }
		}

		// A component's name is its GameObject's name.
		public override string name
		{
			get { return go.name; }
			set { go.name = value; }
		}

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		/// <summary>
		/// A tag that is not defined simply gives false in this stub, unlike Unity, which reports
		/// an error for it.
		/// </summary>
		public bool CompareTag(string value)
		{
			return go.tag == value;
		}

		public Component GetComponent(Type type)
		{
			return go.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return go.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return go.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return go.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessage(methodName, value, options);
		}

		// Engine hooks for stand-in components (not Unity API).
		protected internal virtual void EngineUpdate()
		{
		}

		protected internal virtual void EngineAwake()
		{
		}

		protected internal virtual void EngineDestroy()
		{
		}

		protected internal virtual void EngineCloned(Component source)
		{
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true, live;

		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value)
					return;
				enabledField = value;
				if (value)
					Engine.Wake(this);
				else if (live)
					Engine.Disable(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledField && go.InScene; }
		}
	}
}
