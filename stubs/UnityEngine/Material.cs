// Stand-in for the Unity engine (UnityEngine.Material): plain C# that keeps shader property values; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		// Replaced, never changed in place, so field-wise copies of a material never share later changes.
		Dictionary<string, object> properties = new Dictionary<string, object>();
		public int renderQueue = 2000;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			properties = source.properties;
			renderQueue = source.renderQueue;
		}

		T Get<T>(string property, T fallback)
		{
			object value;
			return properties.TryGetValue(property, out value) ? (T)value : fallback;
		}

		void Set(string property, object value)
		{
			properties = new Dictionary<string, object>(properties);
			properties[property] = value;
		}

		public Color color
		{
			get { return Get("_Color", Color.white); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return Get<Texture>("_MainTex", null); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return Get("_MainTex_Offset", Vector2.zero); }
			set { Set("_MainTex_Offset", value); }
		}

		public void SetFloat(string property, float value)
		{
			Set(property, value);
		}

		public float GetFloat(string property)
		{
			return Get(property, 0f);
		}

		public void SetColor(string property, Color value)
		{
			Set(property, value);
		}

		public void SetTexture(string property, Texture value)
		{
			Set(property, value);
		}
	}
}
