// Stand-in for the engine's player loop (UnityEngine), not the engine: the host advances frames with
// Step and assembles scenes through SceneLoader. The loop sends the script messages (found by
// reflection, private ones too), runs coroutines and Invoke, physics triggers, destroys at the end of
// the frame and then loads a level asked for during the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// Assembles the named scene; set by the host, called by Application.LoadLevel.
		public static Action<string> SceneLoader;
		/// Scene names in build order (Application.loadedLevel, levelCount, LoadLevel(int)).
		public static readonly List<string> SceneNames = new List<string>();
		/// Everything Debug printed, each line with its level prefix ("[log] ", "[warning] ", "[error] ").
		public static readonly List<string> Log = new List<string>();

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Component> Components = new List<Component>();
		private static readonly List<Coroutine> routines = new List<Coroutine>();
		private static readonly List<Timed> invokes = new List<Timed>();
		private static readonly List<Timed> destroyQueue = new List<Timed>();
		private static readonly Dictionary<KeyValuePair<Type, string>, List<MethodInfo>> methods = new Dictionary<KeyValuePair<Type, string>, List<MethodInfo>>();
		private static Dictionary<string, Type> types;
		private static bool inFrame, atEndOfFrame, loading;
		private static string pendingLevel;

		private class Timed
		{
			public Object target;
			public string method;
			public float time;
		}

		/// One frame of `seconds`: Start (pending), Update, Invoke, coroutines, physics triggers, then the
		/// end of the frame (WaitForEndOfFrame, screenshots, Destroy, input cleared) and a pending LoadLevel.
		public static void Step(float seconds)
		{
			inFrame = true;
			try
			{
				Time.frameCount++;
				// Time here advances only by the seconds the host passes to Step (time and
				// realtimeSinceStartup included), whatever time really elapsed; in Unity these
				// values follow the real clock.
				Time.deltaTime = seconds;
				Time.time += seconds;
				Time.realtimeSinceStartup += seconds;
				RunStarts();
				foreach (Component c in Components.ToArray())
				{
					if (c.started && Runs(c))
					{
						Send(c, "Update", null);
					}
				}
				foreach (Timed invoke in invokes.ToArray())
				{
					if (invoke.time <= Time.time && invokes.Remove(invoke) && !invoke.target.destroyed)
					{
						Send((Component)invoke.target, invoke.method, null);
					}
				}
				RunCoroutines();
				// Objects made during the frame start before the physics step sees them, as in the engine.
				RunStarts();
				// Trigger callbacks come here, after Update, Invoke and coroutines. In Unity's
				// player loop, the physics step and its trigger messages run before Update in the
				// same frame.
				Physics.UpdateTriggers();
				atEndOfFrame = true;
				RunCoroutines();
				Application.WriteScreenshots();
				foreach (Timed entry in destroyQueue.ToArray())
				{
					if (entry.time <= Time.time && destroyQueue.Remove(entry))
					{
						DestroyNow(entry.target);
					}
				}
				Input.EndFrame();
			}
			finally
			{
				inFrame = atEndOfFrame = false;
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevel(level);
			}
		}

		/// Wipes every object (without messages), coroutines, time, settings, PlayerPrefs cache,
		/// loaded resources, input/physics state and the log. SceneLoader and SceneNames are kept.
		public static void Reset()
		{
			foreach (GameObject go in Objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
			}
			Objects.Clear();
			Components.Clear();
			routines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			pendingLevel = null;
			inFrame = atEndOfFrame = loading = false;
			Time.Reset();
			Application.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			Physics.ResetState();
			Log.Clear();
		}

		internal static void LoadLevel(string name)
		{
			if (inFrame || loading)
			{
				pendingLevel = name;
				return;
			}
			foreach (GameObject go in Objects.ToArray())
			{
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
				{
					DestroyTree(go);
				}
			}
			Application.loadedLevelName = name;
			Application.loadedLevel = SceneNames.IndexOf(name);
			if (SceneLoader != null)
			{
				loading = true;
				try
				{
					SceneLoader(name);
				}
				finally
				{
					loading = false;
				}
			}
			else
			{
				Console.WriteLine("EngineHost: no SceneLoader to assemble scene " + name);
			}
		}

		private static bool Runs(Component c)
		{
			return !c.destroyed && c.owner.activeInHierarchy && Enabled(c);
		}

		private static bool Enabled(Component c)
		{
			return !(c is Behaviour) || ((Behaviour)c).isEnabled;
		}

		private static void RunStarts()
		{
			for (bool again = true; again; )
			{
				again = false;
				foreach (Component c in Components.ToArray())
				{
					if (!c.started && c.awoken && Runs(c))
					{
						c.started = again = true;
						IEnumerator routine = Call(c, "Start", null) as IEnumerator;
						if (routine != null && c is MonoBehaviour)
						{
							StartCoroutine((MonoBehaviour)c, routine);
						}
					}
				}
			}
		}

		internal static void Awaken(Component c)
		{
			c.awoken = true;
			Send(c, "Awake", null);
			if (!c.destroyed && Enabled(c) && c.owner.activeInHierarchy)
			{
				Send(c, "OnEnable", null);
			}
		}

		/// The object (and its children that are active themselves) became active or inactive.
		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (go.activeInHierarchy != active)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed)
				{
					continue;
				}
				if (active && !c.awoken)
				{
					Awaken(c);
				}
				else if (c.awoken && Enabled(c))
				{
					Send(c, active ? "OnEnable" : "OnDisable", null);
				}
				if (!active && c is MonoBehaviour)
				{
					StopCoroutines((MonoBehaviour)c);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					ActiveChanged(child.gameObject, active);
				}
			}
		}

		internal static void QueueDestroy(Object target, float delay)
		{
			if (!Object.IsNull(target))
			{
				destroyQueue.Add(new Timed { target = target, time = Time.time + delay });
			}
		}

		internal static void DestroyNow(Object target)
		{
			if (Object.IsNull(target))
			{
				return;
			}
			if (target is GameObject)
			{
				DestroyTree((GameObject)target);
			}
			else if (target is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + target.name + "'; destroy the game object instead.");
			}
			else if (target is Component)
			{
				DestroyComponent((Component)target);
			}
			else
			{
				target.destroyed = true;
			}
		}

		private static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (!child.destroyed)
				{
					DestroyTree(child.gameObject);
				}
			}
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is Transform))
				{
					DestroyComponent(c);
				}
			}
			go.transform.Detach();
			Components.Remove(go.transform);
			Objects.Remove(go);
			go.transform.destroyed = go.destroyed = true;
		}

		private static void DestroyComponent(Component c)
		{
			if (c.destroyed)
			{
				return;
			}
			if (c.awoken)
			{
				if (Enabled(c) && c.owner.activeInHierarchy)
				{
					Send(c, "OnDisable", null);
				}
				Send(c, "OnDestroy", null);
			}
			c.owner.components.Remove(c);
			Components.Remove(c);
			c.destroyed = true;
			if (c is MonoBehaviour)
			{
				StopCoroutines((MonoBehaviour)c);
				CancelInvokes((MonoBehaviour)c, null);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			routines.Add(co);
			Advance(co);
			return co;
		}

		private static void Advance(Coroutine co)
		{
			co.waitFor = null;
			co.endOfFrame = false;
			co.wakeTime = 0;
			bool more = false;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
			if (!more || co.done)
			{
				co.done = true;
				return;
			}
			object yielded = co.routine.Current;
			// Any other yielded value resumes on the next frame, null and unrecognised objects
			// alike. Unity instead waits for a yielded WWW or AsyncOperation to finish, and for
			// WaitForFixedUpdate waits until the next fixed step.
			co.resumeFrame = Time.frameCount + 1;
			if (yielded is WaitForSeconds)
			{
				co.wakeTime = Time.time + ((WaitForSeconds)yielded).seconds;
			}
			else if (yielded is WaitForEndOfFrame)
			{
				co.endOfFrame = true;
				co.resumeFrame = inFrame && !atEndOfFrame ? Time.frameCount : Time.frameCount + 1;
			}
			else if (yielded is Coroutine)
			{
				co.waitFor = (Coroutine)yielded;
			}
			else if (yielded is IEnumerator)
			{
				co.waitFor = StartCoroutine(co.owner, (IEnumerator)yielded);
			}
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine co in routines.ToArray())
			{
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
				{
					co.done = true;
				}
				if (co.done || co.endOfFrame != atEndOfFrame || Time.frameCount < co.resumeFrame)
				{
					continue;
				}
				if (co.waitFor != null ? co.waitFor.done : Time.time >= co.wakeTime)
				{
					Advance(co);
				}
			}
			routines.RemoveAll(co => co.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name = null)
		{
			foreach (Coroutine co in routines)
			{
				if (ReferenceEquals(co.owner, owner) && (name == null || co.name == name))
				{
					co.done = true;
				}
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay)
		{
			invokes.Add(new Timed { target = owner, method = methodName, time = Time.time + delay });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string methodName)
		{
			invokes.RemoveAll(i => ReferenceEquals(i.target, owner) && (methodName == null || i.method == methodName));
		}

		/// Calls the named method of the component if it has one; false when it has none.
		internal static bool Send(Component c, string name, object arg)
		{
			MethodInfo m = FindMethod(c.GetType(), name, arg);
			// A message (or animation event) whose method returns IEnumerator runs as a coroutine.
			if (m != null && Invoke(c, m, arg) is IEnumerator routine && c is MonoBehaviour)
			{
				StartCoroutine((MonoBehaviour)c, routine);
			}
			return m != null;
		}

		internal static object Call(Component c, string name, object arg)
		{
			MethodInfo m = FindMethod(c.GetType(), name, arg);
			return m == null ? null : Invoke(c, m, arg);
		}

		private static object Invoke(Component c, MethodInfo m, object arg)
		{
			try
			{
				return m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
				return null;
			}
		}

		// A method of the script's classes (any visibility) with no parameter or one taking `arg`.
		private static MethodInfo FindMethod(Type type, string name, object arg)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			List<MethodInfo> candidates;
			if (!methods.TryGetValue(key, out candidates))
			{
				candidates = new List<MethodInfo>();
				for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
						{
							candidates.Add(m);
						}
					}
				}
				methods[key] = candidates;
			}
			MethodInfo fallback = null;
			foreach (MethodInfo m in candidates)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == (arg == null ? 0 : 1) && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg)))
				{
					return m;
				}
				if (fallback == null && (ps.Length == 0 || arg == null))
				{
					fallback = m;
				}
			}
			return fallback;
		}

		/// A type of the game assembly by full name or by simple name (any namespace).
		internal static Type FindType(string name)
		{
			if (types == null)
			{
				types = new Dictionary<string, Type>();
				Type[] all = typeof(Object).Assembly.GetTypes();
				foreach (Type t in all)
				{
					types[t.FullName] = t;
				}
				foreach (Type t in all)
				{
					if (!t.IsNested && !types.ContainsKey(t.Name))
					{
						types[t.Name] = t;
					}
				}
			}
			Type found;
			return types.TryGetValue(name, out found) ? found : null;
		}
	}
}
