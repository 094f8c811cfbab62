// Stand-in for the Unity engine (UnityEngine.AssetBundle): plain C#; a bundle file is JSON {"assets":{"<name>.prefab":{prefab}}}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, JsonElement> assets = new Dictionary<string, JsonElement>();
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static AssetBundle FromBytes(byte[] data)
		{
			try
			{
				var bundle = new AssetBundle();
				foreach (JsonProperty p in JsonDocument.Parse(data).RootElement.GetProperty("assets").EnumerateObject())
					bundle.assets[p.Name] = p.Value;
				return bundle;
			}
			catch (Exception e)
			{
				Debug.LogError("Not an asset bundle: " + e.Message);
				return null;
			}
		}

		public string[] GetAllAssetNames()
		{
			return assets.Keys.ToArray();
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			Object asset;
			JsonElement e;
			if (!loaded.TryGetValue(name, out asset) && assets.TryGetValue(name, out e))
			{
				asset = AssetLoader.IsPrefab(e) ? (Object)AssetLoader.BuildPrefab(e) : AssetLoader.BuildScriptable(e, type, name);
				if (asset is ScriptableObject)
					AssetLoader.SetFields(asset, e, null);
				loaded[name] = asset;
			}
			if (asset is GameObject && typeof(Component).IsAssignableFrom(type))
				asset = ((GameObject)asset).GetComponent(type);
			// The request comes back already done, whereas Unity's asynchronous load finishes over
			// later frames.
			return new AssetBundleRequest { asset = asset != null && type.IsInstanceOfType(asset) ? asset : null, isDone = true };
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object o in loaded.Values)
					o.destroyed = true;
			loaded.Clear();
			destroyed = true;
		}
	}
}
