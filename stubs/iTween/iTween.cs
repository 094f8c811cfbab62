// Stand-in for the iTween plug-in: tweens run as a component on the tweened object, frame by frame, and send their messages.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeOutExpo, easeOutBack, easeOutCubic, easeOutBounce, easeInOutCubic, easeInOutQuad }

	enum Kind { Scale, Move, Rotate, Punch }

	Kind kind;
	Hashtable args;
	Vector3 from, to;
	float duration, wait, elapsed;
	bool started, stopped, local, realTime;
	EaseType ease = EaseType.easeOutExpo;

	/// <summary>Name/value pairs to a table; an odd count gives null.</summary>
	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0)
			return null;
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void ScaleBy(GameObject target, Vector3 amount, float time) { Launch(target, Kind.Scale, Hash("by", amount, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, Kind.Punch, args); }

	/// <summary>Ends every tween on the object; a stopped tween sends nothing.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			tween.Dispose();
	}

	public static int Count(GameObject target)
	{
		int count = 0;
		foreach (iTween tween in target.GetComponents<iTween>())
			if (!tween.stopped)
				count++;
		return count;
	}

	/// <summary>The point at a fraction of a path's length, following a smooth curve through the nodes.</summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path.Length == 1)
			return path[0];
		// Control points: the nodes with an extra point mirrored at each end.
		Vector3[] p = new Vector3[path.Length + 2];
		Array.Copy(path, 0, p, 1, path.Length);
		p[0] = path[0] + (path[0] - path[1]);
		p[p.Length - 1] = path[path.Length - 1] + (path[path.Length - 1] - path[path.Length - 2]);
		int segments = path.Length - 1;
		float t = Mathf.Clamp01(percent) * segments;
		int i = Mathf.Min((int)Mathf.Floor(t), segments - 1);
		float u = t - i;
		Vector3 a = p[i], b = p[i + 1], c = p[i + 2], d = p[i + 3];
		// Catmull-Rom through b and c.
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}

	/// <summary>Editor gizmo drawing; there is nothing to draw on.</summary>
	public static void DrawPath(Vector3[] path, Color color) { }

	/// <summary>
	/// Only time, delay, islocal, ignoretimescale and easetype are read here, plus each kind's own
	/// keys in Begin; keys the iTween plug-in also honours, such as looptype or speed, are ignored,
	/// so every tween plays once over its time.
	/// </summary>
	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.wait = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		tween.local = args.ContainsKey("islocal") && (bool)args["islocal"];
		tween.realTime = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
		object ease = args["easetype"];
		if (ease is EaseType type)
			tween.ease = type;
		else if (ease is string name)
			tween.ease = (EaseType)Enum.Parse(typeof(EaseType), name, true);
	}

	void Dispose()
	{
		stopped = true;
		enabled = false;
		Destroy(this);
	}

	void Update()
	{
		if (stopped)
			return;
		float dt = realTime ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!started)
		{
			wait -= dt;
			if (wait > 0f)
				return;
			dt = -wait;
			Begin();
			if (stopped)
				return;
		}
		elapsed += dt;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		Apply(t);
		if (t >= 1f)
		{
			Dispose();
			Send("oncomplete");
		}
	}

	void Begin()
	{
		started = true;
		// A newer tween of the same kind takes over the object from an older running one.
		foreach (iTween other in GetComponents<iTween>())
			if (other != this && other.started && !other.stopped && other.kind == kind)
				other.Dispose();
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Scale:
				from = tr.localScale;
				to = args.ContainsKey("by") ? Vector3.Scale(from, (Vector3)args["by"]) : (Vector3)args["scale"];
				break;
			case Kind.Punch:
				from = tr.localScale;
				to = (Vector3)args["amount"];
				break;
			case Kind.Move:
				from = local ? tr.localPosition : tr.position;
				to = (Vector3)args["position"];
				break;
			case Kind.Rotate:
				from = tr.localEulerAngles;
				to = from + new Vector3(Value("x"), Value("y"), Value("z"));
				break;
		}
		Send("onstart");
	}

	float Value(string key) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0f; }

	void Apply(float t)
	{
		Transform tr = transform;
		if (kind == Kind.Punch)
		{
			// A shake that dies away and ends where it began.
			float shake = t >= 1f ? 0f : Mathf.Pow(2f, -10f * t) * Mathf.Sin(t * 2f * Mathf.PI / 0.3f);
			tr.localScale = from + to * shake;
			return;
		}
		Vector3 value = from + (to - from) * Curve(ease, t);
		if (kind == Kind.Scale)
			tr.localScale = value;
		else if (kind == Kind.Rotate)
			tr.localEulerAngles = value;
		else if (local)
			tr.localPosition = value;
		else
			tr.position = value;
	}

	void Send(string message)
	{
		if (!args.ContainsKey(message))
			return;
		GameObject target = args[message + "target"] as GameObject;
		if (target == null)
			target = gameObject;
		target.SendMessage((string)args[message], args[message + "params"], SendMessageOptions.DontRequireReceiver);
	}

	static float Curve(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.easeOutExpo:
				return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeOutBack:
				t -= 1f;
				return t * t * (2.70158f * t + 1.70158f) + 1f;
			case EaseType.easeOutCubic:
				t -= 1f;
				return t * t * t + 1f;
			case EaseType.easeInOutCubic:
				return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
			case EaseType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeOutBounce:
				if (t < 1f / 2.75f)
					return 7.5625f * t * t;
				if (t < 2f / 2.75f)
					return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
				if (t < 2.5f / 2.75f)
					return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
				return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
			default:
				return t;
		}
	}
}
