// Stand-in for the Unity engine (ScriptableObject, TextAsset): plain C# data holders; not Unity's code.
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}

	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];

		public byte[] bytes
		{
			get { return data; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); }
		}
	}
}
