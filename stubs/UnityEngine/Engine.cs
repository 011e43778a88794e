// The Unity stand-in's runtime: the live objects, the frame loop that the host drives (Start,
// FixedUpdate, Update, coroutines, LateUpdate, OnGUI, end of frame, destruction), messages sent by
// name through reflection, Invoke, and the scene loader that the host registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		class Routine
		{
			public MonoBehaviour owner;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public object wait;
			public float until;
			public int frame;
			public Coroutine handle = new Coroutine();
		}
		class Pending { public MonoBehaviour owner; public string method; public float time; }

		static List<GameObject> objects = new List<GameObject>();
		static List<Routine> runs = new List<Routine>();
		static List<Pending> invokes = new List<Pending>();
		static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		static Queue<KeyValuePair<string, bool>> loads = new Queue<KeyValuePair<string, bool>>();

		/// <summary>Loads a scene by name (additive or not); answers false when it doesn't know it.</summary>
		public static Func<string, bool, bool> SceneLoader;
		public static float FixedStep = 0.02f;
		/// <summary>The scenes of the build, in order, for loads by index.</summary>
		public static string[] BuildScenes = new string[0];

		/// <summary>
		/// Destroys every object as quitting does (OnDisable, OnDestroy: static events lose their
		/// handlers), forgets every invoke, coroutine and pending load, and restarts the clock.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.FindAll(o => o.transform.parent == null)) DestroyNow(go);
			foreach (GameObject go in objects.ToArray()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); runs.Clear(); invokes.Clear(); doomed.Clear(); loads.Clear();
			Time.Reset();
			Application.loadedLevelName = "";
			Input.Reset();
		}

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> Objects() { return objects.ToArray(); }
		internal static IEnumerable<GameObject> Roots() { return objects.FindAll(o => o.transform.parent == null); }
		internal static IEnumerable<Component> LiveComponents(Type t)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.GetComponents(t)) yield return c;
		}
		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			return null;
		}

		// ---------------------------------------------------------------- lifecycle
		static void Reconcile(Component c)
		{
			if (c.destroyed) return;
			GameObject go = c.gameObject;
			if (!go.activeInHierarchy)
			{
				if (c.onEnabled) { c.onEnabled = false; Call(c, "OnDisable", null); StopCoroutines(c as MonoBehaviour); }
				return;
			}
			if (!c.awoken) { c.awoken = true; Call(c, "Awake", null); if (c.destroyed || !go.activeInHierarchy) return; }
			bool enabled = !(c is Behaviour) || ((Behaviour)c).enabledValue;
			if (enabled && !c.onEnabled) { c.onEnabled = true; Call(c, "OnEnable", null); }
			else if (!enabled && c.onEnabled) { c.onEnabled = false; Call(c, "OnDisable", null); }
		}
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) Reconcile(c);
			foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
		}
		internal static void EnabledChanged(Behaviour b) { Reconcile(b); }
		internal static void ComponentAdded(Component c) { if (!c.gameObject.isAsset) Reconcile(c); }

		internal static void ScheduleDestroy(Object o, float t) { doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }
		/// <summary>
		/// Destroying a Transform here only marks it destroyed while its object lives on, unlike
		/// Unity, which logs an error and leaves the Transform alone.
		/// </summary>
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.destroyed = true;
				go.transform.SetParentRaw(null);
				objects.Remove(go);
			}
			else if (o is Component && !(o is Transform)) { DestroyComponent((Component)o); ((Component)o).gameObject.components.Remove((Component)o); }
			else o.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c.onEnabled) { c.onEnabled = false; Call(c, "OnDisable", null); }
			if (c.awoken) Call(c, "OnDestroy", null);
			StopCoroutines(c as MonoBehaviour);
			CancelInvoke(c as MonoBehaviour);
			c.destroyed = true;
		}

		// ---------------------------------------------------------------- messages
		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
			return methodCache[key] = list.ToArray();
		}

		/// <summary>Calls a method by name, as Unity's messages do; answers the method's result, or null.</summary>
		internal static object Call(Component target, string name, object value)
		{
			object result;
			Invoke(target, name, value, out result);
			return result;
		}
		static bool Invoke(Component target, string name, object value, out object result)
		{
			result = null;
			MethodInfo[] ms = Methods(target.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo pick = null;
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (value != null && ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value)) { pick = m; break; }
				if (value == null && ps.Length == 0) { pick = m; break; }
			}
			if (pick == null) pick = Array.Find(ms, m => m.GetParameters().Length == 0) ?? ms[0];
			object[] args = new object[pick.GetParameters().Length];
			if (args.Length == 1)
			{
				Type pt = pick.GetParameters()[0].ParameterType;
				if (value == null) args[0] = pt.IsValueType ? Activator.CreateInstance(pt) : null;
				else if (pt.IsInstanceOfType(value)) args[0] = value;
				else if (pt.IsEnum) args[0] = value is string ? Enum.Parse(pt, (string)value) : Enum.ToObject(pt, value);
				else args[0] = Convert.ChangeType(value, pt, System.Globalization.CultureInfo.InvariantCulture);
			}
			try { result = pick.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			if (result is IEnumerator && target is MonoBehaviour && name != "Start")
				{ StartCoroutine((MonoBehaviour)target, (IEnumerator)result); result = null; }
			return true;
		}

		/// <summary>Sends a message to every script of an active object; answers whether one took it.</summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool any = false;
			object ignored;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) any |= Invoke(c, name, value, out ignored);
			return any;
		}

		// ---------------------------------------------------------------- coroutines and invokes
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Routine run = new Routine { owner = owner };
			run.stack.Push(routine);
			runs.Add(run);
			Advance(run);
			return run.handle;
		}
		internal static void StopCoroutines(MonoBehaviour owner)
		{
			if (owner == null) return;
			foreach (Routine r in runs.ToArray())
				if (r.owner == owner) { runs.Remove(r); r.handle.done = true; }
		}
		static void Advance(Routine run)
		{
			run.frame = Time.frameCount;
			run.wait = null;
			while (true)
			{
				IEnumerator top = run.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; run.stack.Clear(); }
				if (!more)
				{
					if (run.stack.Count > 0) run.stack.Pop();
					if (run.stack.Count == 0) { runs.Remove(run); run.handle.done = true; return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { run.stack.Push((IEnumerator)y); continue; }
				run.wait = y;
				if (y is WaitForSeconds) run.until = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}
		static bool Ready(Routine r)
		{
			if (r.frame == Time.frameCount) return false;
			object w = r.wait;
			// A routine waiting on WaitForFixedUpdate resumes in the next frame's coroutine pass
			// after Update, like a null yield, unlike Unity, which resumes it right after the next
			// FixedUpdate step.
			if (w == null || w is WaitForFixedUpdate) return true;
			if (w is WaitForSeconds) return Time.time >= r.until;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WaitForEndOfFrame) return false;
			return true;
		}
		static void TickCoroutines(bool endOfFrame)
		{
			foreach (Routine r in runs.ToArray())
			{
				if (!runs.Contains(r)) continue;
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { runs.Remove(r); r.handle.done = true; continue; }
				if (endOfFrame ? r.wait is WaitForEndOfFrame : Ready(r)) Advance(r);
			}
		}
		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			invokes.Add(new Pending { owner = owner, method = method, time = Time.time + time });
		}
		internal static void CancelInvoke(MonoBehaviour owner)
		{
			if (owner != null) invokes.RemoveAll(p => p.owner == owner);
		}

		// ---------------------------------------------------------------- scenes
		internal static void RequestLoad(string scene, bool additive) { loads.Enqueue(new KeyValuePair<string, bool>(scene, additive)); }
		static void DoLoads()
		{
			while (loads.Count > 0)
			{
				var load = loads.Dequeue();
				Debug.Log("Loading level " + load.Key + (load.Value ? " (additive)" : ""));
				// Unlike Unity, which keeps the current scene when the named scene is not in the
				// build, this stub first destroys the old roots and sets loadedLevelName, and only
				// then asks SceneLoader whether it knows the scene.
				if (!load.Value)
				{
					foreach (GameObject go in Roots())
						if (!go.keepOnLoad) DestroyNow(go);
					Application.loadedLevelName = load.Key;
					Time.LevelLoaded();
				}
				if (SceneLoader == null || !SceneLoader(load.Key, load.Value))
					Debug.LogError("Level '" + load.Key + "' couldn't be loaded because it is not in the host's scene table.");
			}
		}

		// ---------------------------------------------------------------- frame loop
		static void Each(string message, bool needsStart)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b.destroyed || !b.enabledValue || !go.activeInHierarchy) continue;
					if (needsStart)
					{
						if (b.started) continue;
						b.started = true;
						object r = Call(b, "Start", null);
						if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r);
					}
					else if (b.started && Methods(b.GetType(), message).Length > 0) Call(b, message, null);
				}
			}
		}

		/// <summary>Runs one frame of FixedStep seconds.</summary>
		public static void Step()
		{
			// Every frame lasts exactly FixedStep and runs FixedUpdate and the Rigidbody step
			// once, unlike Unity, where a frame's length varies and FixedUpdate may run zero or
			// several times in it.
			Time.Advance(FixedStep);
			Each("Start", true);
			Each("FixedUpdate", false);
			foreach (GameObject go in objects.ToArray())
			{
				Rigidbody body = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
				if (body != null && !body.destroyed) body.Integrate(Time.deltaTime);
			}
			foreach (Pending p in invokes.ToArray())
			{
				if (!invokes.Contains(p) || p.time > Time.time) continue;
				invokes.Remove(p);
				if (!p.owner.destroyed) Call(p.owner, p.method, null);
			}
			Each("Update", false);
			TickCoroutines(false);
			Each("LateUpdate", false);
			// OnGUI runs once per frame here, unlike Unity, which calls it at least twice per
			// frame for layout and repaint, and again for each input event.
			Each("OnGUI", false);
			TickCoroutines(true);
			foreach (var d in doomed.ToArray())
				if (d.Value <= Time.time) { doomed.Remove(d); DestroyNow(d.Key); }
			DoLoads();
		}

		/// <summary>Runs frames for the given seconds of unscaled time.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FixedStep);
			for (int i = 0; i < frames; i++) Step();
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone;
	}
}
