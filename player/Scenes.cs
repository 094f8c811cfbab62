// The player's scene building: each scene is a method of Scenes named after it (player/Scenes/),
// making only the objects that the scene's scripts reference or look up; scenes are never read from files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static List<GameObject> roots = new List<GameObject>();
	static List<GameObject> startInactive = new List<GameObject>();

	/// <summary>
	/// Engine.SceneBuilder: builds the scene with every root inactive, then activates the roots in
	/// the order they were made, so Awake runs in that order (Unity's script execution order).
	/// </summary>
	public static void Build(string sceneName)
	{
		MethodInfo method = typeof(Scenes).GetMethod(sceneName, BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
		if (method == null)
		{
			Engine.Log("no scene built for " + sceneName);
			return;
		}
		roots.Clear();
		startInactive.Clear();
		method.Invoke(null, null);
		foreach (GameObject root in roots.Where(r => !startInactive.Contains(r)).ToList())
		{
			root.SetActive(true);
		}
	}

	/// <summary>
	/// A new object at a local position, under parent (a GameObject or Transform) or as an
	/// (inactive until built) root.
	/// </summary>
	public static GameObject Obj(string name, UnityEngine.Object parent = null, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		Transform parentTransform = parent is GameObject ? ((GameObject)parent).transform : (Transform)parent;
		if (parentTransform == null)
		{
			go.SetActive(false);
			roots.Add(go);
		}
		else
		{
			go.transform.parent = parentTransform;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Leaves the object inactive once the scene is built, as the scene data does.
	/// </summary>
	public static GameObject Inactive(GameObject go)
	{
		if (roots.Contains(go))
		{
			startInactive.Add(go);
		}
		else
		{
			go.SetActive(false);
		}
		return go;
	}

	/// <summary>
	/// Adds a component and sets its serialized fields from name/value pairs, private ones too.
	/// </summary>
	public static T Add<T>(GameObject go, params object[] fields) where T : Component
	{
		T component = go.GetComponent<T>() ?? go.AddComponent<T>();
		Set(component, fields);
		return component;
	}

	public static void Set(object target, params object[] fields)
	{
		for (int i = 0; i + 1 < fields.Length; i += 2)
		{
			FieldInfo field = null;
			for (Type type = target.GetType(); field == null && type != null; type = type.BaseType)
			{
				field = type.GetField((string)fields[i], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			}
			if (field == null)
			{
				throw new ArgumentException(target.GetType().Name + " has no field " + fields[i]);
			}
			field.SetValue(target, fields[i + 1]);
		}
	}

	/// <summary>
	/// The orthographic main camera, looking down +z at the origin, 10.8 units high.
	/// </summary>
	public static Camera MainCamera(float size = 5.4f)
	{
		GameObject go = Obj("Main Camera", null, 0f, 0f, -10f);
		go.tag = "MainCamera";
		return Add<Camera>(go, "orthographic", true, "orthographicSize", size);
	}

	/// <summary>
	/// A TouchController, made before the scene's receivers so that it wakes first.
	/// </summary>
	public static TouchController Touch()
	{
		return Add<TouchController>(Obj("TouchController"));
	}

	/// <summary>
	/// The scene's AudioManager (under a parent, as its Awake logs the parent's name) with a
	/// placeholder clip for each name, playing once at a time; "name@channel" picks the channel,
	/// else music clips go to "music" and the rest to "sfx".
	/// </summary>
	public static AudioManager Audio(params string[] clips)
	{
		GameObject go = Obj("AudioManager", Obj("Audio").transform);
		go.AddComponent<AudioListener>();
		AudioManager manager = go.AddComponent<AudioManager>();
		foreach (string entry in clips)
		{
			string[] parts = entry.Split('@');
			AudioClipDef def = new AudioClipDef();
			def.name = parts[0];
			def.channel = parts.Length > 1 ? parts[1] : (parts[0].Contains("music") ? "music" : "sfx");
			def.clip = Resources.Load<AudioClip>("Audio/" + parts[0]);
			def.intParam = 1;
			manager.sceneAudio.Add(def);
		}
		return manager;
	}

	/// <summary>
	/// A group: a container that plays its children in turn; a child "name|filter" is added as a clip
	/// that plays only where the call's filter values pass it.
	/// </summary>
	public static void AudioGroup(AudioManager manager, string name, params string[] children)
	{
		AudioClipDef group = new AudioClipDef { name = name, channel = "vox", sequenceMode = AudioSequenceMode.Group };
		manager.sceneAudio.Add(group);
		foreach (string entry in children)
		{
			string[] parts = entry.Split('|');
			group.children.Add(parts[0]);
			if (manager.sceneAudio.Exists(c => c.name == parts[0]))
			{
				continue;
			}
			manager.sceneAudio.Add(new AudioClipDef { name = parts[0], channel = "vox", clip = Resources.Load<AudioClip>("Audio/" + parts[0]), filter = parts.Length > 1 ? parts[1] : null });
		}
	}

	/// <summary>
	/// A particle system that plays when the code asks.
	/// </summary>
	public static ParticleSystem Particles(string name, UnityEngine.Object parent = null, bool loop = false)
	{
		return Add<ParticleSystem>(Obj(name, parent), "playOnAwake", false, "loop", loop);
	}

	/// <summary>
	/// A pressable object: a BoxCollider2D of the given size on the given layer.
	/// </summary>
	public static GameObject Button(string name, Transform parent, float x, float y, float width = 1f, float height = 1f)
	{
		GameObject go = Obj(name, parent, x, y);
		Add<BoxCollider2D>(go, "size", new Vector2(width, height));
		return go;
	}
}
