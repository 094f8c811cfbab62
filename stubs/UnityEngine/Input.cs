// Stand-in for the Unity engine (UnityEngine.Input, Touch, TouchPhase, KeyCode): plain C# fed by the host; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Menu = 319
	}

	// The host queues each frame's touches and key presses; Engine.Step calls BeginFrame to take the next frame.
	// The mouse is simulated from the first touch, as Unity does on a device.
	public static class Input
	{
		private static readonly Queue<Touch[]> frames = new Queue<Touch[]>();
		private static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
		private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		private static Touch[] current = new Touch[0];
		private static bool mouseHeld, mouseDown, mouseUp;
		private static Vector3 mouse;

		public static void QueueFrame(params Touch[] touches)
		{
			frames.Enqueue(touches ?? new Touch[0]);
		}

		// Down on the next frame, up on the frame after.
		public static void QueueKey(KeyCode key)
		{
			queuedKeys.Add(key);
		}

		public static void BeginFrame()
		{
			down.Clear();
			up.Clear();
			foreach (KeyCode k in held)
			{
				up.Add(k);
			}
			held.Clear();
			foreach (KeyCode k in queuedKeys.ToArray())
			{
				if (!up.Contains(k) && held.Add(k))
				{
					down.Add(k);
					queuedKeys.Remove(k);
				}
			}
			current = frames.Count > 0 ? frames.Dequeue() : new Touch[0];
			mouseDown = mouseUp = false;
			if (current.Length > 0)
			{
				Touch t = current[0];
				bool ending = t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;
				mouse = new Vector3(t.position.x, t.position.y, 0f);
				mouseDown = t.phase == TouchPhase.Began;
				mouseUp = ending;
				mouseHeld = !ending;
			}
			else
			{
				mouseUp = mouseHeld;
				mouseHeld = false;
			}
		}

		public static void ResetState()
		{
			frames.Clear();
			queuedKeys.Clear();
			held.Clear();
			down.Clear();
			up.Clear();
			current = new Touch[0];
			mouseHeld = mouseDown = mouseUp = false;
			mouse = Vector3.zero;
			TouchScreenKeyboard.ResetState();
			Physics2D.ResetState();
			Random.InitState(0);
		}

		public static int touchCount { get { return current.Length; } }
		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static Vector3 mousePosition { get { return mouse; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= current.Length)
			{
				throw new ArgumentException("Index out of bounds.");
			}
			return current[index];
		}

		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

		// Unity's key names: "a", "1", "backspace", "return", "escape", "space", "up", ...
		private static KeyCode KeyFromName(string name)
		{
			string n = (name ?? string.Empty).ToLowerInvariant();
			switch (n)
			{
				case "backspace": return KeyCode.Backspace;
				case "tab": return KeyCode.Tab;
				// "enter" gives Return here, while Unity maps that name to the keypad's Enter key.
				case "return": case "enter": return KeyCode.Return;
				case "escape": return KeyCode.Escape;
				case "space": return KeyCode.Space;
				case "delete": return KeyCode.Delete;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "menu": return KeyCode.Menu;
			}
			if (n.Length == 1 && ((n[0] >= 'a' && n[0] <= 'z') || (n[0] >= '0' && n[0] <= '9')))
			{
				return n[0] >= 'a' ? (KeyCode)n[0] : KeyCode.Alpha0 + (n[0] - '0');
			}
			// Any other name, such as "left shift" or "f1", throws here, though Unity accepts
			// those names.
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}

	public enum TouchScreenKeyboardType
	{
		Default
	}

	// The host types into the open keyboard with HostType (or HostText, then HostDone).
	public class TouchScreenKeyboard
	{
		private static TouchScreenKeyboard open;

		public static bool hideInput { get; set; }

		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; private set; }
		public bool wasCanceled { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true)
		{
			// keyboardType and autocorrection are ignored, and no native keyboard appears; only
			// the host's calls change the text or close it.
			open = new TouchScreenKeyboard { text = text ?? string.Empty, active = true };
			Engine.Log("keyboard: open \"" + open.text + "\"");
			return open;
		}

		private static TouchScreenKeyboard Current
		{
			get
			{
				if (open == null || !open.active)
				{
					Engine.Log("keyboard: none open");
					return null;
				}
				return open;
			}
		}

		// The device's Back while the keyboard is open closes it (cancelled) and reaches no script.
		public static bool HostBack()
		{
			if (open == null || !open.active)
				return false;
			open.wasCanceled = true;
			open.active = false;
			Engine.Log("keyboard: cancelled");
			return true;
		}

		public static void HostType(string text)
		{
			if (Current != null)
			{
				open.text = text;
				open.done = true;
				open.active = false;
			}
		}

		internal static void ResetState()
		{
			open = null;
			hideInput = false;
		}
	}
}
