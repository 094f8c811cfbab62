// Stand-in for the Unity engine (UnityEngine.Sprite): a placeholder with a size and no pixels; not Unity's code.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Rect rect = new Rect(0f, 0f, 100f, 100f);
		public float pixelsPerUnit = 100f;

		// Local bounds around a centre pivot.
		public Bounds bounds
		{
			get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); }
		}
	}
}
