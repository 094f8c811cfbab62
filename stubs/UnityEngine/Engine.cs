// Stand-in for the Unity engine: the frame loop and object lifecycle (stand-in API, not Unity's); plain C#, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Host hooks.
		public static Action<string> SceneBuilder;
		public static Action<string> Log = Console.WriteLine;
		public static event Action BeforeUpdate;
		public static bool QuitRequested;
		public static string PersistentDataPathOverride;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<AsyncOperation> pendingLoadOps = new List<AsyncOperation>();
		static readonly List<string> sceneNames = new List<string>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingScene;
		static bool inFrame, inEndOfFrame, loading, flushing;


		// Fresh engine state; everything is destroyed at once.
		public static void Reset()
		{
			foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList())
				DestroyNow(g);
			objects.Clear();
			pendingDestroy.Clear();
			coroutines.Clear();
			pendingLoadOps.Clear();
			sceneNames.Clear();
			pendingScene = null;
			inFrame = inEndOfFrame = loading = flushing = false;
			QuitRequested = false;
			Time.Reset();
			Application.loadedLevelName = "";
			Screen.Reset();
			PlayerPrefs.Reload();
			Resources.Clear();
			Input.ResetState();
			tk2dSystem.CurrentPlatform = "";
			AndroidDevice.ResetState();
		}

		// One frame of the given length.
		public static void Step(float seconds)
		{
			// Unlike Unity, a frame here calls no FixedUpdate, and 2D physics steps once per frame
			// after Update rather than at a fixed timestep before it.
			inFrame = true;
			try
			{
				Time.Advance(seconds);
				Input.BeginFrame();
				Guard(BeforeUpdate);
				// Start runs in the order the components woke, as in Unity.
				foreach (MonoBehaviour mb in LiveComponents().OfType<MonoBehaviour>().OrderBy(m => m.wakeOrder).ToList())
					if (mb.live && !mb.started && !mb.destroyed)
					{
						mb.started = true;
						var routine = Call(mb, "Start", null, false) as IEnumerator;
						if (routine != null)
							StartCoroutine(mb, routine);
					}
				List<Component> live = LiveComponents();
				foreach (MonoBehaviour mb in live.OfType<MonoBehaviour>())
					if (mb.live && mb.started && !mb.destroyed)
						Call(mb, "Update", null, false);
				foreach (Component c in live)
					if (IsLive(c))
						Guard(c.EngineUpdate);
				// No physics step runs while time is stopped.
				if (Time.timeScale > 0f)
					Physics2D.StepFrame();
				RunCoroutines();
				foreach (MonoBehaviour mb in LiveComponents().OfType<MonoBehaviour>())
					if (mb.live && mb.started && !mb.destroyed)
						Call(mb, "LateUpdate", null, false);
				inEndOfFrame = true;
				RunCoroutines();
				inEndOfFrame = false;
				FlushDestroys();
			}
			finally
			{
				inFrame = inEndOfFrame = false;
			}
			FlushLoads();
		}

		// What Application.LoadLevel does: at the end of the running frame, or now between frames.
		public static void LoadScene(string name)
		{
			pendingScene = name;
			if (!inFrame && !flushing)
				FlushLoads();
		}

		internal static AsyncOperation LoadSceneAsync(string name)
		{
			var op = new AsyncOperation();
			pendingLoadOps.Add(op);
			LoadScene(name);
			return op;
		}

		static void FlushLoads()
		{
			flushing = true;
			try
			{
				while (pendingScene != null)
					LoadPending();
			}
			finally
			{
				flushing = false;
			}
		}

		static void LoadPending()
		{
			string name = pendingScene;
			pendingScene = null;
			FlushDestroys();
			foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keepOnLoad && !g.destroyed).ToList())
				DestroyNow(g);
			FlushDestroys();
			if (!sceneNames.Contains(name))
				sceneNames.Add(name);
			// The index is the order in which scenes were first loaded in this session, not the
			// build index that Unity passes to OnLevelWasLoaded.
			int index = sceneNames.IndexOf(name);
			Application.loadedLevelName = name;
			Log("scene loaded: " + name);
			var before = new HashSet<GameObject>(objects);
			loading = true;
			try
			{
				if (SceneBuilder != null)
					SceneBuilder(name);
			}
			catch (Exception e)
			{
				Report(e);
			}
			finally
			{
				loading = false;
			}
			// The scene's objects wake once it is built (components added meanwhile to kept objects too).
			foreach (GameObject g in objects.Where(g => g.transform.parent == null && g.InScene).ToList())
				Activate(g);
			List<GameObject> fresh = objects.Where(g => !before.Contains(g)).ToList();
			foreach (AsyncOperation op in pendingLoadOps)
				op.isDone = true;
			pendingLoadOps.Clear();
			// Only objects the new scene created get OnLevelWasLoaded here, while Unity also sends
			// it to objects kept across the load.
			foreach (GameObject g in fresh)
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
					if (mb.live && !mb.destroyed)
						Call(mb, "OnLevelWasLoaded", index, true);
		}

		// Sends a message (e.g. "OnApplicationPause", true) to every live MonoBehaviour: the host's app events.
		public static void SendToAll(string message, object value)
		{
			foreach (MonoBehaviour mb in LiveComponents().OfType<MonoBehaviour>())
				if (mb.live && !mb.destroyed)
					Call(mb, message, value, true);
		}

		static List<Component> LiveComponents()
		{
			var list = new List<Component>();
			foreach (GameObject g in objects)
				if (g.InScene)
					list.AddRange(g.components);
			return list;
		}

		static bool IsLive(Component c)
		{
			var b = c as Behaviour;
			return !c.destroyed && c.awoken && c.go.InScene && (b == null || b.live);
		}

		internal static List<GameObject> Hierarchy(GameObject root)
		{
			var list = new List<GameObject>();
			Collect(root.transform, list);
			return list;
		}

		static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform c in t.children)
				Collect(c, list);
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			IEnumerable<GameObject> live = objects.Where(g => g.InScene);
			if (type == typeof(GameObject))
				return live.Cast<Object>();
			return live.SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed).Cast<Object>();
		}

		// --- lifecycle ---

		internal static void Activate(GameObject root)
		{
			foreach (GameObject g in Hierarchy(root))
				foreach (Component c in g.components.ToArray())
					Wake(c);
		}

		// Awake once, then OnEnable, for a component that is (or has just become) active and enabled.
		static long wakeCount;

		internal static void Wake(Component c)
		{
			if (c.destroyed || !c.go.InScene || (loading && !c.awoken))
				return;
			if (!c.awoken)
			{
				c.awoken = true;
				Guard(c.EngineAwake);
				if (c is MonoBehaviour)
					Call(c, "Awake", null, false);
			}
			var b = c as Behaviour;
			if (b != null && b.enabledField && !b.live && !c.destroyed && c.go.InScene)
			{
				b.live = true;
				if (c is MonoBehaviour && ((MonoBehaviour)c).wakeOrder == 0)
					((MonoBehaviour)c).wakeOrder = ++wakeCount;
				if (c is MonoBehaviour)
					Call(c, "OnEnable", null, false);
			}
		}

		internal static void Disable(Behaviour b)
		{
			b.live = false;
			if (b is MonoBehaviour)
				Call(b, "OnDisable", null, false);
		}

		// The given objects were active and no longer are: OnDisable, and their coroutines stop.
		internal static void Deactivate(List<GameObject> was)
		{
			foreach (GameObject g in was)
				foreach (Component c in g.components.ToArray())
				{
					var b = c as Behaviour;
					if (b != null && b.live)
						Disable(b);
				}
			var set = new HashSet<GameObject>(was);
			foreach (Coroutine co in coroutines)
				if (set.Contains(co.owner.go))
					co.done = true;
		}

		internal static void DeferDestroy(Object o)
		{
			if (!Object.IsNull(o) && !pendingDestroy.Contains(o))
				pendingDestroy.Add(o);
		}

		static void FlushDestroys()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list)
					DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			// Destroying a Transform is skipped silently here, whereas Unity logs an error and
			// leaves it in place.
			if (Object.IsNull(o) || o is Transform)
				return;
			var g = o as GameObject;
			var c = o as Component;
			if (g != null)
			{
				List<GameObject> all = Hierarchy(g);
				if (g.InScene)
					Deactivate(all.Where(x => x.activeInHierarchy).ToList());
				foreach (GameObject x in all)
				{
					foreach (Component xc in x.components.ToArray())
						if (!xc.destroyed)
							DestroyComponent(xc);
					x.destroyed = true;
				}
				if (g.transform.parent != null)
					g.transform.parent.children.Remove(g.transform);
				objects.RemoveAll(x => x.destroyed);
			}
			else if (c != null)
			{
				DestroyComponent(c);
				c.go.components.Remove(c);
			}
			else
				o.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			var b = c as Behaviour;
			if (b != null && b.live)
				Disable(b);
			if (c.awoken && c is MonoBehaviour)
				Call(c, "OnDestroy", null, false);
			Guard(c.EngineDestroy);
			c.destroyed = true;
			if (c is MonoBehaviour)
				foreach (Coroutine co in coroutines)
					if (co.owner == c)
						co.done = true;
		}

		// --- messages ---

		// The most-derived method of that name (any access level) below MonoBehaviour; with a value, a
		// one-parameter method gets it and a method without parameters is called without it.
		static MethodInfo FindMethod(Type type, string name, bool withValue)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + withValue;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
			{
				MethodInfo[] ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
				found = (withValue ? ms.FirstOrDefault(m => m.GetParameters().Length == 1) : null)
					?? ms.FirstOrDefault(m => m.GetParameters().Length == 0);
			}
			methods[key] = found;
			return found;
		}

		// Calls a message method if the component has one; returns its result.
		internal static object Call(Component target, string name, object value, bool withValue)
		{
			MethodInfo m = FindMethod(target.GetType(), name, withValue);
			return m == null ? null : Invoke(m, target, value);
		}

		static object Invoke(MethodInfo m, object target, object value)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Report(e);
			}
			return null;
		}

		internal static bool SendMessage(GameObject g, string name, object value)
		{
			bool any = false;
			foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo m = FindMethod(mb.GetType(), name, true);
				if (m != null && !mb.destroyed)
				{
					any = true;
					Invoke(m, mb, value);
				}
			}
			return any;
		}

		// Unity logs an exception thrown by a script and carries on.
		internal static void Report(Exception e)
		{
			Log("[exception] " + e);
		}

		static void Guard(Action a)
		{
			try
			{
				if (a != null)
					a();
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		// --- coroutines ---

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (!owner.go.InScene)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { routine = routine, owner = owner };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			object current;
			try
			{
				if (!c.routine.MoveNext())
				{
					c.done = true;
					return;
				}
				current = c.routine.Current;
			}
			catch (Exception e)
			{
				Report(e);
				c.done = true;
				return;
			}
			if (current is IEnumerator)
				current = StartCoroutine(c.owner, (IEnumerator)current);
			c.wait = current;
			c.atEndOfFrame = current is WaitForEndOfFrame;
			// Resumes in a later frame; at the end of this frame for WaitForEndOfFrame yielded before that point.
			c.frame = c.atEndOfFrame && !inEndOfFrame ? Time.frameCount - 1 : Time.frameCount;
			if (current is WaitForSeconds)
				c.until = Time.time + ((WaitForSeconds)current).seconds;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.atEndOfFrame != inEndOfFrame || Time.frameCount <= c.frame)
					continue;
				if (c.owner.destroyed || !c.owner.go.InScene)
				{
					c.done = true;
					continue;
				}
				object w = c.wait;
				bool ready = w is WaitForSeconds ? Time.time >= c.until
					: w is Coroutine ? ((Coroutine)w).done
					: w is AsyncOperation ? ((AsyncOperation)w).isDone
					: w is WWW ? ((WWW)w).isDone
					: true;
				if (ready)
					Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
