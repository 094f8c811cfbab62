// Stand-in for the Unity engine (UnityEngine.Events.UnityEvent, UnityAction): plain C# that calls listeners; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	// A listener set from data: a method called by name on the target (or, for a GameObject or a component,
	// on the first component of that GameObject that has it), with an optional argument.
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public string argument;

		internal void Invoke()
		{
			if (target == null)
				return;
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			IEnumerable<object> candidates = go == null ? new object[] { target } : new object[] { target }.Concat(go.GetComponents<Component>());
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (object o in candidates)
			{
				MethodInfo m = o.GetType().GetMethods(flags).FirstOrDefault(k => k.Name == methodName && k.GetParameters().Length == (argument == null ? 0 : 1));
				if (m != null)
				{
					m.Invoke(o, argument == null ? null : new[] { Convert.ChangeType(argument, m.GetParameters()[0].ParameterType) });
					return;
				}
			}
			Debug.LogError("UnityEvent: no method " + methodName + " on " + target.name);
		}
	}

	[Serializable]
	public class UnityEvent
	{
		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		[NonSerialized] List<UnityAction> listeners;

		public void AddListener(UnityAction call)
		{
			(listeners ?? (listeners = new List<UnityAction>())).Add(call);
		}

		// Data-set listeners first, then those added in code, as in Unity.
		public void Invoke()
		{
			foreach (PersistentCall call in m_PersistentCalls)
				call.Invoke();
			if (listeners != null)
				foreach (UnityAction call in listeners.ToArray())
					call();
		}
	}
}
