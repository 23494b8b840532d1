// Stand-in for the Unity player loop (the engine is not here): one frame at a time with a fixed step, the script messages,
// coroutines, end-of-frame destruction and level loading. The start drives it: Engine.LoadLevel, then Engine.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static partial class Engine
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> s_destroy = new List<KeyValuePair<Object, float>>();
		static readonly List<Component> s_awake_pending = new List<Component>();
		static readonly List<MonoBehaviour> s_start_pending = new List<MonoBehaviour>();
		static readonly HashSet<MonoBehaviour> s_started = new HashSet<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		static int s_defer_awake;
		static int s_pending_level = -1;
		public static readonly Dictionary<int, Action> s_level_builders = new Dictionary<int, Action>();
		public static readonly Dictionary<string, int> s_level_names = new Dictionary<string, int>();
		public static bool s_quit;

		internal static void Register(GameObject go)
		{
			s_objects.Add(go);
		}

		public static List<GameObject> AllGameObjects()
		{
			s_objects.RemoveAll(g => g.m_destroyed);
			return s_objects.FindAll(g => !g.transform.root.gameObject.m_asset);
		}

		public static List<GameObject> RootGameObjects()
		{
			return AllGameObjects().FindAll(g => (object)g.transform.parent == null);
		}

		public static Type FindType(string name)
		{
			Type t;
			if (s_types.TryGetValue(name, out t))
				return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null)
					break;
			}
			s_types[name] = t;
			return t;
		}

		// ---- script messages ----

		static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			string key = type.FullName + ":" + name + ":" + withArg;
			MethodInfo mi;
			if (s_methods.TryGetValue(key, out mi))
				return mi;
			for (Type t = type; t != null && mi == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name == name && (n == 0 || (n == 1 && withArg)))
					{
						if (mi == null || n == 1)
							mi = m;
					}
				}
			s_methods[key] = mi;
			return mi;
		}

		internal static object Invoke(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo mi = FindMethod(mb.GetType(), name, true);
			if (mi == null)
				return null;
			object[] args = mi.GetParameters().Length == 1 ? new object[] { arg } : null;
			try
			{
				return mi.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// Calls a message on a script; a method that returns IEnumerator is started as a coroutine, as Unity does.
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool withArg)
		{
			MethodInfo mi = FindMethod(mb.GetType(), name, withArg);
			if (mi == null)
				return false;
			object[] args = mi.GetParameters().Length == 1 ? new object[] { arg } : null;
			object res;
			try
			{
				res = mi.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return true;
			}
			IEnumerator routine = res as IEnumerator;
			if (routine != null)
				StartCoroutine(mb, routine, name);
			return true;
		}

		internal static bool HasMethod(MonoBehaviour mb, string name)
		{
			return FindMethod(mb.GetType(), name, false) != null;
		}

		// ---- lifecycle ----

		internal static void OnComponentAdded(Component c)
		{
			if (s_defer_awake > 0 || !c.gameObject.activeInHierarchy)
			{
				s_awake_pending.Add(c);
				return;
			}
			Awaken(c);
		}

		static void Awaken(Component c)
		{
			if (c.m_awoken || c.m_destroyed)
				return;
			c.m_awoken = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null)
			{
				c.OnEngineAwake();
				return;
			}
			Call(mb, "Awake", null, false);
			if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.m_destroyed)
				Call(mb, "OnEnable", null, false);
			s_start_pending.Add(mb);
		}

		public static void BeginDeferAwake()
		{
			s_defer_awake++;
		}

		// Ends a build (a level, a clone): the objects built so far wake up, in the order they were made.
		public static void EndDeferAwake()
		{
			if (--s_defer_awake > 0)
				return;
			foreach (Component c in s_awake_pending.ToArray())
				if (!c.m_destroyed && c.gameObject.activeInHierarchy)
				{
					s_awake_pending.Remove(c);
					Awaken(c);
				}
		}

		internal static void OnActivationChanged(GameObject go, bool nowActive)
		{
			List<Component> comps = new List<Component>();
			Collect(go, comps);
			foreach (Component c in comps)
			{
				if (c.m_destroyed)
					continue;
				MonoBehaviour mb = c as MonoBehaviour;
				if (nowActive)
				{
					if (!c.m_awoken)
					{
						if (s_defer_awake == 0)
						{
							s_awake_pending.Remove(c);
							Awaken(c);
						}
					}
					else if ((object)mb != null && mb.enabled)
						Call(mb, "OnEnable", null, false);
				}
				else if ((object)mb != null && c.m_awoken)
				{
					if (mb.enabled)
						Call(mb, "OnDisable", null, false);
					mb.StopAllCoroutines();
				}
			}
		}

		static void Collect(GameObject go, List<Component> res)
		{
			res.AddRange(go.m_components);
			foreach (Transform t in go.transform.m_children.ToArray())
				if (t.gameObject.m_active_self)
					Collect(t.gameObject, res);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_destroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if ((object)go != null)
			{
				foreach (Transform child in go.transform.m_children.ToArray())
					DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				// As Unity does: every script of the object hears OnDisable and OnDestroy while its siblings still stand.
				Component[] comps = go.m_components.ToArray();
				foreach (Component c in comps)
					SendDestroyMessages(c, active);
				foreach (Component c in comps)
					c.m_destroyed = true;
				if ((object)go.transform.parent != null)
					go.transform.parent.m_children.Remove(go.transform);
				go.m_destroyed = true;
				s_objects.Remove(go);
			}
			else if ((object)comp != null)
			{
				// Destroying a Transform is silently ignored here, while Unity refuses it with a
				// logged error.
				if (comp is Transform)
					return;
				SendDestroyMessages(comp, comp.gameObject.activeInHierarchy);
				comp.m_destroyed = true;
				comp.gameObject.m_components.Remove(comp);
			}
			else
				obj.m_destroyed = true;
		}

		static void SendDestroyMessages(Component c, bool active)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null && c.m_awoken)
			{
				if (active && mb.enabled)
					Call(mb, "OnDisable", null, false);
				Call(mb, "OnDestroy", null, false);
				mb.StopAllCoroutines();
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine();
			co.m_owner = owner;
			co.m_method = name ?? NameOf(routine);
			co.m_stack.Push(routine);
			owner.m_coroutines.Add(co);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		static string NameOf(IEnumerator routine)
		{
			string n = routine.GetType().Name;
			int a = n.IndexOf('<'), b = n.IndexOf('>');
			return a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n;
		}

		internal static void StopCoroutine(Coroutine co)
		{
			co.m_done = true;
			co.m_owner.m_coroutines.Remove(co);
			s_coroutines.Remove(co);
		}

		// Runs a coroutine until its next yield, descending into yielded enumerators.
		static void Step(Coroutine co)
		{
			co.m_wait = null;
			while (!co.m_done && co.m_stack.Count > 0)
			{
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
					co.m_stack.Clear();
				}
				if (co.m_done)
					return;
				if (!more)
				{
					if (co.m_stack.Count > 0)
						co.m_stack.Pop();
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					co.m_stack.Push(nested);
					continue;
				}
				co.m_wait = y;
				if (y is WaitForSeconds)
					co.m_resume_at = Time.time + ((WaitForSeconds)y).m_seconds;
				return;
			}
			if (!co.m_done)
				StopCoroutine(co);
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.m_wait;
			if (w is WaitForEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (w is WaitForSeconds)
				return Time.time >= co.m_resume_at;
			if (w is Coroutine)
				return ((Coroutine)w).m_done;
			if (w is CustomYield)
				return ((CustomYield)w).IsDone;
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done || co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy)
					continue;
				if (Ready(co, endOfFrame))
					Step(co);
			}
		}

		// ---- the frame ----

		static List<MonoBehaviour> LiveScripts()
		{
			List<MonoBehaviour> res = new List<MonoBehaviour>();
			foreach (GameObject go in AllGameObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if ((object)mb != null && mb.enabled && mb.m_awoken && !mb.m_destroyed)
							res.Add(mb);
					}
			return res;
		}

		static void CallAll(List<MonoBehaviour> scripts, string message)
		{
			foreach (MonoBehaviour mb in scripts)
				if (!mb.m_destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
					Call(mb, message, null, false);
		}

		static void RunStarts()
		{
			bool ran = true;
			while (ran && s_start_pending.Count > 0)
			{
				MonoBehaviour[] pending = s_start_pending.ToArray();
				s_start_pending.Clear();
				List<MonoBehaviour> waiting = new List<MonoBehaviour>();
				ran = false;
				foreach (MonoBehaviour mb in pending)
				{
					if (mb.m_destroyed)
						continue;
					if (!mb.enabled || !mb.gameObject.activeInHierarchy)
					{
						waiting.Add(mb);
						continue;
					}
					ran = true;
					s_started.Add(mb);
					Call(mb, "Start", null, false);
				}
				s_start_pending.AddRange(waiting);
			}
		}

		// The main thread's scheduler: a continuation the scripts chain on a finished task (a Parse call's ContinueWith)
		// runs at once on the main thread, as the frame goes on, not on another thread.
		sealed class MainThreadScheduler : TaskScheduler
		{
			protected override void QueueTask(Task task)
			{
				TryExecuteTask(task);
			}

			protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
			{
				return TryExecuteTask(task);
			}

			protected override IEnumerable<Task> GetScheduledTasks()
			{
				return new Task[0];
			}
		}

		static readonly MainThreadScheduler s_main_thread = new MainThreadScheduler();

		// One frame of the player loop.
		public static void Frame()
		{
			Task frame = new Task(FrameOnMainThread);
			frame.RunSynchronously(s_main_thread);
			if (frame.IsFaulted)
				throw frame.Exception.InnerException;
		}

		static void FrameOnMainThread()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			RunStarts();
			int steps = Time.FixedStepsThisFrame();
			for (int i = 0; i < steps; i++)
			{
				Time.BeginFixedStep();
				CallAll(LiveScripts(), "FixedUpdate");
				Physics.Step();
				Time.EndFixedStep();
			}
			List<MonoBehaviour> scripts = LiveScripts();
			CallAll(scripts.FindAll(s => s_started.Contains(s)), "Update");
			RunCoroutines(false);
			Animation.AdvancePlaying();
			CallAll(LiveScripts().FindAll(s => s_started.Contains(s)), "LateUpdate");
			Render();
			GUI.BeginFrame();
			// OnGUI runs once per frame here, while Unity calls it several times per frame, once
			// for each GUI event such as layout, repaint and input.
			CallAll(LiveScripts().FindAll(s => HasMethod(s, "OnGUI")), "OnGUI");
			GUI.EndFrame();
			RunCoroutines(true);
			// Destroyed objects are only removed after Render, OnGUI and the end-of-frame
			// coroutines. Unity instead finishes a Destroy after the current Update loop and
			// before rendering.
			RunDestroys();
			Input.EndFrame();
			if (s_pending_level >= 0)
			{
				int level = s_pending_level;
				s_pending_level = -1;
				LoadLevelNow(level);
			}
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> d in s_destroy.ToArray())
				if (Time.time >= d.Value)
				{
					s_destroy.Remove(d);
					DestroyNow(d.Key);
				}
		}

		internal static void RequestLevel(int index)
		{
			s_pending_level = index;
		}

		internal static int LevelIndex(string name)
		{
			int ix;
			return s_level_names.TryGetValue(name, out ix) ? ix : -1;
		}

		// Destroys what is not kept, builds the level with its builder, and wakes it up.
		public static void LoadLevelNow(int index)
		{
			foreach (GameObject go in RootGameObjects())
				if (!go.m_keep_on_load)
					DestroyNow(go);
			s_destroy.RemoveAll(d => d.Key.m_destroyed);
			Application.s_loaded_level = index;
			Time.OnLevelLoaded();
			Action build;
			BeginDeferAwake();
			try
			{
				if (s_level_builders.TryGetValue(index, out build))
					build();
				else
					Debug.LogError("Level " + index + " has no builder");
			}
			finally
			{
				EndDeferAwake();
			}
			foreach (MonoBehaviour mb in LiveScripts())
				Call(mb, "OnLevelWasLoaded", index, true);
		}

		// The app ends as a device ends it: the scripts that take them get OnApplicationPause(true), then OnApplicationQuit.
		public static void Quit()
		{
			foreach (MonoBehaviour mb in LiveScripts())
				if (!mb.m_destroyed && mb.gameObject.activeInHierarchy)
					Call(mb, "OnApplicationPause", true, true);
			CallAll(LiveScripts(), "OnApplicationQuit");
			s_quit = true;
		}

		// Forgets every object and timer: a fresh world, for tests.
		public static void Reset()
		{
			foreach (GameObject go in RootGameObjects())
				DestroyNow(go);
			s_objects.Clear();
			s_destroy.Clear();
			s_awake_pending.Clear();
			s_start_pending.Clear();
			s_started.Clear();
			s_coroutines.Clear();
			s_defer_awake = 0;
			s_pending_level = -1;
			s_quit = false;
		}
	}

	// A yield that waits until it is done (WWW, AsyncOperation).
	public abstract class CustomYield : YieldInstruction
	{
		internal abstract bool IsDone { get; }
	}
}
