// Stand-in for the Unity engine (UnityEngine.RenderMode, Canvas, UI.GraphicRaycaster): plain C# that keeps canvas settings and hit-tests buttons; not Unity's code.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace
	}

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
		public float planeDistance = 100f;
	}
}

namespace UnityEngine.UI
{
	// There are no UI graphics here: the hit areas are the 2D colliders of the active buttons under this canvas,
	// seen through the canvas camera (or the main camera).
	public class GraphicRaycaster : MonoBehaviour
	{
		public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			Canvas canvas = GetComponent<Canvas>();
			Camera cam = canvas != null && canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
			if (!isActiveAndEnabled || cam == null)
				return;
			Vector3 p = cam.ScreenToWorldPoint(eventData.position);
			foreach (Button b in GetComponentsInChildren<Button>())
			{
				Collider2D c = b.GetComponent<Collider2D>();
				if (!b.isActiveAndEnabled || c == null || !c.enabled)
					continue;
				Bounds box = c.bounds;
				if (p.x >= box.min.x && p.x <= box.max.x && p.y >= box.min.y && p.y <= box.max.y)
					resultAppendList.Add(new RaycastResult { gameObject = b.gameObject });
			}
		}
	}
}
