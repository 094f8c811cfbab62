// Stand-in for the Unity engine (UnityEngine.TextMesh, Font, GUIText, GUIStyle, GUIContent): plain C# that keeps text and measures it approximately; not Unity's code.
namespace UnityEngine
{
	public class Font : Object
	{
		internal const int DefaultSize = 16;

		// Approximate size in font pixels: an average glyph is half as wide as the font size, a line 1.2 times as high.
		internal static Vector2 Measure(string text, float size)
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines)
				longest = System.Math.Max(longest, line.TrimEnd('\r').Length);
			return new Vector2(longest * size * 0.5f, lines.Length * size * 1.2f);
		}
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
		public int fontSize;
		public Font font;
		public float characterSize = 1f;
		public float lineSpacing = 1f;

		// Text is drawn at ten font pixels per unit before characterSize and the transform scale it.
		internal Bounds LocalBounds()
		{
			Vector2 size = Font.Measure(text, fontSize == 0 ? Font.DefaultSize : System.Math.Max(fontSize, 1)) * (characterSize * 0.1f);
			return new Bounds(Vector3.zero, new Vector3(size.x, size.y * lineSpacing, 0f));
		}
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public Font font;
		public Vector2 pixelOffset;
		Material mat;

		public Material material
		{
			get { return mat ?? (mat = new Material { name = "Font Material" }); }
			set { mat = value; }
		}
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text)
		{
			this.text = text;
		}
	}

	public class GUIStyle
	{
		public Font font;

		public Vector2 CalcSize(GUIContent content)
		{
			return Font.Measure(content.text, Font.DefaultSize);
		}
	}
}
