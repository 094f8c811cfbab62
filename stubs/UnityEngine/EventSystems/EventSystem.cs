// Stand-in for the Unity engine (UnityEngine.EventSystems.EventSystem with its touch input module and raycasters): plain C#; not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	// Each frame turns Input's touches into pointer down, begin drag, drag, up, click, drop and end drag calls,
	// in the order of Unity's touch input module, on the object under the finger: a UI button hit by a
	// GraphicRaycaster, else the nearest 2D collider under the point through Camera.main.
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> systems = new List<EventSystem>();
		[NonSerialized]
		private readonly Dictionary<int, PointerEventData> pointers = new Dictionary<int, PointerEventData>();

		public int pixelDragThreshold = 5;

		public static EventSystem current
		{
			get
			{
				systems.RemoveAll(s => s == null);
				return systems.Count > 0 ? systems[0] : null;
			}
		}

		protected void OnEnable()
		{
			systems.Add(this);
		}

		protected void OnDisable()
		{
			systems.Remove(this);
			pointers.Clear();
		}

		protected void Update()
		{
			if (current != this)
			{
				return;
			}
			foreach (Touch touch in Input.touches)
			{
				Process(touch);
			}
		}

		/// <summary>
		/// Only touches are read, unlike Unity's input modules, which also handle the mouse,
		/// pointer enter and exit, and selection.
		/// </summary>
		private void Process(Touch touch)
		{
			PointerEventData data;
			bool pressed = touch.phase == TouchPhase.Began || !pointers.TryGetValue(touch.fingerId, out data);
			if (pressed)
			{
				data = new PointerEventData(this) { pointerId = touch.fingerId, position = touch.position, pressPosition = touch.position };
				pointers[touch.fingerId] = data;
			}
			else
			{
				data = pointers[touch.fingerId];
			}
			data.delta = touch.position - data.position;
			data.position = touch.position;
			GameObject over = ObjectUnder(touch.position);
			data.pointerCurrentRaycast = new RaycastResult { gameObject = over, screenPosition = touch.position };
			if (pressed)
			{
				data.pointerPress = ExecuteHierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(data)) ?? Handler<IPointerClickHandler>(over);
				data.pointerDrag = Handler<IDragHandler>(over);
			}
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
				GameObject click = Handler<IPointerClickHandler>(over);
				if (data.pointerPress != null && data.pointerPress == click && data.eligibleForClick)
				{
					Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
				}
				else if (data.pointerDrag != null && data.dragging)
				{
					ExecuteHierarchy<IDropHandler>(over, h => h.OnDrop(data));
				}
				if (data.pointerDrag != null && data.dragging)
				{
					Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
				}
				pointers.Remove(touch.fingerId);
				return;
			}
			if (data.delta.sqrMagnitude == 0f || data.pointerDrag == null)
			{
				return;
			}
			if (!data.dragging && (data.position - data.pressPosition).sqrMagnitude >= pixelDragThreshold * pixelDragThreshold)
			{
				Execute<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
				data.dragging = true;
			}
			if (data.dragging)
			{
				if (data.pointerPress != data.pointerDrag)
				{
					Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
					data.eligibleForClick = false;
					data.pointerPress = null;
				}
				Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
			}
		}

		private static GameObject ObjectUnder(Vector2 screen)
		{
			PointerEventData probe = new PointerEventData(current) { position = screen };
			List<RaycastResult> results = new List<RaycastResult>();
			// The first raycaster that hits anything wins here, while Unity sorts all raycasters'
			// results by priority and depth.
			foreach (GraphicRaycaster raycaster in FindObjectsOfType<GraphicRaycaster>())
			{
				raycaster.Raycast(probe, results);
				if (results.Count > 0)
				{
					return results[0].gameObject;
				}
			}
			// Unity hits 2D colliders only through a Physics2DRaycaster, but this stub always
			// falls back to Camera.main.
			Camera cam = Camera.main;
			if (cam == null)
			{
				return null;
			}
			Collider2D hit = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(screen), cam.cullingMask);
			return hit != null ? hit.gameObject : null;
		}

		// The object itself or the nearest parent with an enabled handler of type T.
		private static GameObject Handler<T>(GameObject root) where T : class, IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
			{
				if (Handlers<T>(t.gameObject).Count > 0)
				{
					return t.gameObject;
				}
			}
			return null;
		}

		private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
		{
			List<T> found = new List<T>();
			foreach (Component c in go.GetComponents<Component>())
			{
				Behaviour b = c as Behaviour;
				if (c is T && (b == null || b.isActiveAndEnabled))
				{
					found.Add(c as T);
				}
			}
			return found;
		}

		private static bool Execute<T>(GameObject target, Action<T> call) where T : class, IEventSystemHandler
		{
			if (target == null)
			{
				return false;
			}
			List<T> handlers = Handlers<T>(target);
			foreach (T handler in handlers)
			{
				call(handler);
			}
			return handlers.Count > 0;
		}

		private static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> call) where T : class, IEventSystemHandler
		{
			GameObject target = Handler<T>(root);
			Execute(target, call);
			return target;
		}
	}
}
