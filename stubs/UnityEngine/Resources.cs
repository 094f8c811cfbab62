// Stand-in for the Unity engine (UnityEngine.Resources): plain C#; reads Assets/Resources (JSON assets, text, placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml" };

		internal static void Clear()
		{
			cache.Clear();
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			Object found;
			if (cache.TryGetValue(key, out found) && found)
				return found;
			found = Read(path, type, key);
			cache[key] = found;
			return found;
		}

		static Object Read(string path, Type type, string key)
		{
			string file = Path.Combine(Application.dataPath, "Resources", path);
			string name = Path.GetFileName(path);
			bool json = File.Exists(file + ".json");
			if (type == typeof(TextAsset) || type == typeof(Object) && !json)
			{
				string text = textExtensions.Select(x => file + x).FirstOrDefault(File.Exists);
				return text == null ? null : new TextAsset { name = name, data = File.ReadAllBytes(text) };
			}
			JsonElement e = json ? JsonDocument.Parse(File.ReadAllText(file + ".json")).RootElement : default(JsonElement);
			bool prefab = json && AssetLoader.IsPrefab(e);
			if (type == typeof(GameObject) || type == typeof(Object) && prefab || typeof(Component).IsAssignableFrom(type) && prefab)
			{
				if (!prefab)
					return null;
				GameObject g = AssetLoader.BuildPrefab(e);
				return type == typeof(GameObject) || type == typeof(Object) ? g : g.GetComponent(type);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
			{
				ScriptableObject so = json ? AssetLoader.BuildScriptable(e, type, name) : null;
				if (so != null)
				{
					cache[key] = so;
					AssetLoader.SetFields(so, e, null);
				}
				return so;
			}
			return Placeholder(type, name, e, json);
		}

		// Art and sound: a blank object named after the path; <path>.json may give an AudioClip's length or other values (a Mesh's).
		static Object Placeholder(Type type, string name, JsonElement e, bool json)
		{
			if (type.IsAbstract)
				return null;
			if (typeof(Component).IsAssignableFrom(type))
				return new GameObject(name, true).AddComponent(type);
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			var clip = o as AudioClip;
			JsonElement length;
			if (clip != null)
				clip.lengthSeconds = json && e.TryGetProperty("length", out length) ? length.GetSingle() : 1f;
			else if (json)
				AssetLoader.SetFields(o, e, null);
			return o;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// The operation is complete at once and nothing is unloaded, where Unity frees
			// unreferenced assets over later frames.
			return new AsyncOperation { isDone = true };
		}

		// The object stays usable: its data would be read again on demand.
		public static void UnloadAsset(Object assetToUnload)
		{
		}
	}
}
