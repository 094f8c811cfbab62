// The host: runs the engine stand-in's frames and turns typed commands into input, as a device would.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host
{
	public const float FrameSeconds = 1f / 60f;

	public static bool Quit
	{
		get { return Engine.QuitRequested; }
	}

	/// <summary>
	/// Starts the engine afresh at the named scene and runs its first frame.
	/// </summary>
	public static void Start(string sceneName)
	{
		Engine.Reset();
		Engine.SceneBuilder = Scenes.Build;
		Engine.LoadScene(sceneName);
		Frames(1);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count && !Quit; i++)
		{
			Engine.Step(FrameSeconds);
		}
	}

	public static void Wait(float seconds)
	{
		Frames(Mathf.RoundToInt(seconds / FrameSeconds));
	}

	/// <summary>
	/// Runs one typed command; unknown commands and objects are reported, not thrown.
	/// </summary>
	public static void Run(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}
		string rest = line.Trim().Substring(words[0].Length).Trim();
		switch (words[0])
		{
			case "wait":
				Wait(Number(words, 1, 1f));
				break;
			case "tap":
				Drag(rest, 0f, 0f);
				break;
			case "drag":
				Drag(string.Join(" ", words.Skip(1).Take(words.Length - 3)), Number(words, words.Length - 2, 0f), Number(words, words.Length - 1, 0f));
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
				if (key != KeyCode.Escape || !TouchScreenKeyboard.HostBack())
				{
					Input.QueueKey(key);
				}
				Frames(3);
				break;
			case "type":
				TouchScreenKeyboard.HostType(rest);
				Frames(3);
				break;
			case "answer":
				AndroidDevice.AnswerDialogue(rest == "yes");
				Frames(3);
				break;
			case "background":
				// The app goes to the home screen and comes back, as the device sends it: pause, then the window's
				// focus; one more frame is drawn after the pause and none while away.
				Engine.SendToAll("OnApplicationPause", true);
				Engine.SendToAll("OnApplicationFocus", false);
				Frames(1);
				Engine.SendToAll("OnApplicationPause", false);
				Engine.SendToAll("OnApplicationFocus", true);
				Frames(3);
				break;
			case "screen":
				Console.Write(Screen());
				break;
			case "quit":
				Engine.QuitRequested = true;
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
		}
	}

	/// <summary>
	/// Touches the named object (or the screen's centre for "-") and moves the finger by dx, dy
	/// screen pixels over ten frames; no movement is a tap.
	/// </summary>
	public static void Drag(string name, float dx, float dy)
	{
		Vector3 start = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0f);
		if (name != "-")
		{
			GameObject target = GameObject.Find(name);
			if (target == null)
			{
				Console.WriteLine("no active object named " + name);
				return;
			}
			start = ScreenPoint(target);
		}
		Drag(start, dx, dy);
	}

	/// <summary>
	/// Touches the screen point and moves the finger by dx, dy screen pixels over ten frames.
	/// </summary>
	public static void Drag(Vector3 start, float dx, float dy)
	{
		int steps = (dx == 0f && dy == 0f) ? 0 : 10;
		Vector2 step = new Vector2(dx / Mathf.Max(steps, 1), dy / Mathf.Max(steps, 1));
		Input.QueueFrame(Finger(start, Vector2.zero, TouchPhase.Began));
		for (int i = 1; i <= steps; i++)
		{
			Input.QueueFrame(Finger((Vector2)start + step * i, step, TouchPhase.Moved));
		}
		Input.QueueFrame(Finger((Vector2)start + step * steps, Vector2.zero, TouchPhase.Ended));
		Frames(steps + 3);
	}

	static Touch Finger(Vector2 position, Vector2 delta, TouchPhase phase)
	{
		Touch touch = new Touch();
		touch.fingerId = 0;
		touch.position = position;
		touch.deltaPosition = delta;
		touch.phase = phase;
		touch.tapCount = 1;
		return touch;
	}

	/// <summary>
	/// Where the object shows on screen: its collider's centre, through the deepest camera that draws its layer.
	/// </summary>
	public static Vector3 ScreenPoint(GameObject target)
	{
		Vector3 world = target.transform.position;
		Collider2D collider2D = target.GetComponent<Collider2D>();
		Collider collider = target.GetComponent<Collider>();
		if (collider2D != null)
		{
			world = collider2D.bounds.center;
		}
		else if (collider != null)
		{
			world = collider.bounds.center;
		}
		Camera camera = Camera.allCameras.Where(c => (c.cullingMask & (1 << target.layer)) != 0).OrderByDescending(c => c.depth).FirstOrDefault() ?? Camera.main;
		Vector3 point = camera.WorldToScreenPoint(world);
		return new Vector3(point.x, point.y, 0f);
	}

	/// <summary>
	/// The active objects that show something: name, position, and text or sprite.
	/// </summary>
	public static string Screen()
	{
		var lines = new System.Text.StringBuilder();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>().OrderBy(t => t.position.z).ThenBy(t => t.name))
		{
			string shown = Shown(t.gameObject);
			if (shown != null)
			{
				Vector3 p = t.position;
				lines.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.##}, {2:0.##}) {3}", t.name, p.x, p.y, shown).TrimEnd());
			}
		}
		return lines.ToString();
	}

	static string Shown(GameObject go)
	{
		TextMesh text = go.GetComponent<TextMesh>();
		if (text != null && text.GetComponent<Renderer>() != null && text.GetComponent<Renderer>().enabled)
		{
			// Unused letters of a fixed-length text hold '\0': they show nothing.
			string shown = (text.text ?? "").Replace("\0", "");
			return shown.Length > 0 ? "\"" + shown + "\"" : null;
		}
		tk2dBaseSprite tk = go.GetComponent<tk2dBaseSprite>();
		if (tk != null)
		{
			return "sprite " + tk.CurrentSprite.name;
		}
		SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
		if (sprite != null && sprite.enabled)
		{
			return "sprite " + (sprite.sprite != null ? sprite.sprite.name : "none");
		}
		GUIText gui = go.GetComponent<GUIText>();
		if (gui != null && gui.enabled)
		{
			return "\"" + gui.text + "\"";
		}
		return null;
	}

	static float Number(string[] words, int index, float fallback)
	{
		float value;
		return index < words.Length && float.TryParse(words[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
	}
}
