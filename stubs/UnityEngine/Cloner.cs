// Stand-in for the Unity engine (Object.Instantiate): plain C# that clones objects and hierarchies; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly object Skip = new object();

		internal static Object Instantiate(Object original, Vector3? position, Quaternion rotation)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (source == null)
			{
				Object copy = original.ShallowCopy();
				map[original] = copy;
				CopyFields(original, copy, typeof(Object), map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(source, null, map, pairs);
			clone.name = source.name + "(Clone)";
			if (position.HasValue)
			{
				clone.transform.localPosition = position.Value;
				clone.transform.localRotation = rotation;
			}
			foreach (var p in pairs)
				CopyFields(p.Key, p.Value, typeof(Component), map);
			foreach (var p in pairs)
				p.Value.EngineCloned(p.Key);
			if (clone.InScene)
				Engine.Activate(clone);
			return (Object)map[original];
		}

		// A nested prefab: a copy of the template placed inside another template, never part of the scene.
		internal static GameObject CloneAsset(GameObject source, Transform parent)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(source, parent, map, pairs, true);
			foreach (var p in pairs)
				CopyFields(p.Key, p.Value, typeof(Component), map);
			return clone;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs, bool asset = false)
		{
			var g = new GameObject(source.name, asset) { tag = source.tag, layer = source.layer };
			g.activeField = source.activeField;
			Transform st = source.transform, t = g.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null)
				t.AttachRaw(parent);
			map[source] = g;
			map[st] = t;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(nc);
				if (c is Behaviour)
					((Behaviour)nc).enabledField = ((Behaviour)c).enabledField;
				map[c] = nc;
				pairs.Add(new KeyValuePair<Component, Component>(c, nc));
			}
			foreach (Transform child in st.children)
				CloneTree(child.gameObject, t, map, pairs, asset);
			return g;
		}

		// Copies the fields declared below stopAt (the engine's own bookkeeping is not copied).
		static void CopyFields(object from, object to, Type stopAt, Dictionary<object, object> map)
		{
			for (Type type = from.GetType(); type != null && type != stopAt && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(Fields))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					object v = Copy(f.GetValue(from), map);
					if (v != Skip)
						f.SetValue(to, v);
				}
		}

		// Objects inside the cloned hierarchy are remapped, other Objects kept; arrays, collections and
		// serializable class instances are deep-copied; delegates and other runtime-only objects are not copied.
		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType)
				return v;
			object done;
			if (map.TryGetValue(v, out done))
				return done;
			if (v is Object)
				return v;
			if (v is Delegate)
				return Skip;
			Type type = v.GetType();
			if (v is Array)
			{
				var a = (Array)v;
				Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
				map[v] = copy;
				for (int i = 0; i < a.Length; i++)
					copy.SetValue(Keep(a.GetValue(i), map), i);
				return copy;
			}
			if (type.Namespace != null && type.Namespace.StartsWith("System"))
			{
				// System dictionaries are copied here entry by entry, while Unity's serializer
				// does not carry Dictionary fields into a clone.
				if (v is IDictionary)
				{
					var d = (IDictionary)Activator.CreateInstance(type);
					map[v] = d;
					foreach (DictionaryEntry e in (IDictionary)v)
						d[e.Key] = Keep(e.Value, map);
					return d;
				}
				if (v is IList)
				{
					var l = (IList)Activator.CreateInstance(type);
					map[v] = l;
					foreach (object e in (IList)v)
						l.Add(Keep(e, map));
					return l;
				}
				return Skip;
			}
			if (!type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(Object).Assembly)
				return Skip;
			object obj = RuntimeHelpers.GetUninitializedObject(type);
			map[v] = obj;
			CopyFields(v, obj, typeof(object), map);
			return obj;
		}

		static object Keep(object v, Dictionary<object, object> map)
		{
			object c = Copy(v, map);
			return c == Skip ? v : c;
		}
	}
}
