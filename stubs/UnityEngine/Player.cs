// Unity engine stand-in: the player loop (frames, life cycle messages, coroutines, Invoke, deferred Destroy) and host hooks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Player
	{
		internal const int AWAKE = 0, ONENABLE = 1, START = 2, UPDATE = 3, LATEUPDATE = 4, ONDISABLE = 5, ONDESTROY = 6;
		/// <summary>
		/// The loop calls only these messages by itself, so FixedUpdate is never called, unlike in
		/// Unity.
		/// </summary>
		static readonly string[] s_Life = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnDisable", "OnDestroy" };

		internal static int s_Loading;
		internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>(), s_Starts = new List<Behaviour>();
		internal static readonly List<Coroutine> s_Routines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour b, string name, float due)> s_Invokes = new List<(MonoBehaviour, string, float)>();
		internal static readonly List<Object> s_Destroys = new List<Object>();
		static readonly List<Action> s_Posted = new List<Action>();
		static readonly Dictionary<Type, MethodInfo[]> s_LifeCache = new Dictionary<Type, MethodInfo[]>();
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

		public static System.Action PhysicsStep, AnimationStep, RenderStep;
		public static bool Quit { get; internal set; }

		public static void Start(string persistentDataPath)
		{
			EngineHooks.Install();
			Application.persistentDataPath = persistentDataPath;
			System.IO.Directory.CreateDirectory(persistentDataPath);
			// Every such method runs here at once when the host starts, whatever
			// RuntimeInitializeLoadType it names, while Unity runs them at set points around the
			// first scene load.
			foreach (Assembly a in Assemblies())
				foreach (Type t in a.GetTypes())
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)) && m.GetParameters().Length == 0)
							Call(null, m, null);
		}

		public static void Reset()
		{
			EngineHooks.Install();
			foreach (GameObject go in GameObject.s_All.ToArray())
				if (go.transform.parent == null) go.Kill();
			GameObject.s_All.Clear();
			s_Behaviours.Clear(); s_Starts.Clear(); s_Routines.Clear(); s_Invokes.Clear(); s_Destroys.Clear();
			lock (s_Posted) s_Posted.Clear();
			SceneManagement.SceneManager.Clear();
			Time.s_Time = Time.s_Unscaled = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Time.s_Delta = Time.FrameSeconds;
			Quit = false;
			Input.Reset();
		}

		public static void Post(Action a) { lock (s_Posted) s_Posted.Add(a); }

		public static void Touch(GameObject go) { go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver); }

		public static void Build(Action build)
		{
			s_Loading++;
			try { build(); }
			finally { s_Loading--; }
			if (s_Loading == 0)
				foreach (GameObject go in GameObject.s_All.ToArray())
					if (go.transform.parent == null) GameObject.Sync(go);
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !Quit; i++) Frame();
		}

		public static void Frame()
		{
			Time.frameCount++;
			// Each frame advances time by the fixed FrameSeconds, scaled by timeScale, instead of
			// by measured real time as in Unity.
			Time.s_Delta = Time.FrameSeconds * Time.timeScale;
			Time.s_Time += Time.s_Delta;
			Time.s_Unscaled += Time.FrameSeconds;
			Input.BeginFrame();
			Action[] posted;
			lock (s_Posted) { posted = s_Posted.ToArray(); s_Posted.Clear(); }
			foreach (Action a in posted) Hook(a);
			SceneManagement.SceneManager.LoadPending();
			RunStarts();
			// Physics runs exactly once per frame with that frame's delta, not on Unity's fixed
			// timestep.
			Hook(PhysicsStep);
			// What the physics step created starts before the Update phase, as in Unity.
			RunStarts();
			RunLife(UPDATE);
			RunRoutines(false);
			foreach (var i in s_Invokes.ToArray())
				if ((Object.IsNull(i.b) || Time.time >= i.due) && s_Invokes.Remove(i) && i.b)
					Message(i.b, i.name, null);
			Hook(AnimationStep);
			RunLife(LATEUPDATE);
			Hook(RenderStep);
			RunRoutines(true);
			Object[] dead = s_Destroys.ToArray();
			s_Destroys.Clear();
			foreach (Object d in dead) Object.Kill(d);
			Input.Clear();
		}

		static void RunStarts()
		{
			while (s_Starts.Count > 0)
			{
				Behaviour[] st = s_Starts.ToArray();
				s_Starts.Clear();
				foreach (Behaviour b in st)
					if (!b.m_Started && b.m_On && !b.m_Destroyed) { b.m_Started = true; Life(b, START); }
			}
		}

		static void Hook(Action a)
		{
			try { a?.Invoke(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		static void RunLife(int idx)
		{
			foreach (Behaviour b in s_Behaviours.ToArray())
				if (b.m_On && b.m_Started && !b.m_Destroyed) Life(b, idx);
		}

		internal static void Life(Behaviour b, int idx)
		{
			Type t = b.GetType();
			if (!s_LifeCache.TryGetValue(t, out MethodInfo[] ms))
				s_LifeCache[t] = ms = s_Life.Select(n => Methods(t, n).FirstOrDefault(m => m.GetParameters().Length == 0)).ToArray();
			if (ms[idx] != null) Call(b, ms[idx], null);
		}

		internal static MethodInfo[] Methods(Type t, string name)
		{
			if (!s_Methods.TryGetValue((t, name), out MethodInfo[] r))
			{
				var l = new List<MethodInfo>();
				for (Type b = t; b != null && b != typeof(Object); b = b.BaseType)
					l.AddRange(b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
				s_Methods[(t, name)] = r = l.ToArray();
			}
			return r;
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(target, args);
				if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
				return r;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static bool Message(Component c, string name, object v)
		{
			MethodInfo[] ms = Methods(c.GetType(), name);
			MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == (v != null ? 1 : 0)) ?? ms.FirstOrDefault(x => x.GetParameters().Length <= 1);
			if (m == null) return false;
			ParameterInfo[] p = m.GetParameters();
			if (p.Length == 0) Call(c, m, null);
			else Call(c, m, new[] { v == null || p[0].ParameterType.IsInstanceOfType(v) ? v : Convert.ChangeType(v, p[0].ParameterType) });
			return true;
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e)
		{
			if (e == null) throw new NullReferenceException("routine is null");
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("No coroutine starts on '" + owner.name + "': its object is not active.");
				return null;
			}
			var c = new Coroutine { m_Owner = owner };
			c.m_Stack.Push(e);
			Step(c);
			if (!c.m_Done) s_Routines.Add(c);
			return c;
		}

		internal static void StopRoutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in s_Routines)
				if (c.m_Owner == owner) c.m_Done = true;
		}

		static void Step(Coroutine c)
		{
			while (true)
			{
				if (Object.IsNull(c.m_Owner)) { c.m_Done = true; return; }
				IEnumerator e = c.m_Stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { Debug.LogException(x); c.m_Done = true; return; }
				if (c.m_Done) return;
				if (!more)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0) { c.m_Done = true; return; }
					continue;
				}
				if (e.Current is IEnumerator n) { c.m_Stack.Push(n); continue; }
				c.m_Wait = e.Current;
				c.m_Frame = Time.frameCount;
				if (c.m_Wait is WaitForSeconds w) c.m_Until = Time.s_Time + w.m_Seconds;
				return;
			}
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Routines.ToArray())
			{
				object w = c.m_Wait;
				if (c.m_Done || (w is WaitForEndOfFrame) != endOfFrame) continue;
				bool ready = w is WaitForEndOfFrame || (w is Coroutine o ? o.m_Done : Time.frameCount > c.m_Frame
					&& (w is WaitForSeconds ? Time.s_Time >= c.m_Until - 1e-6 : !(w is AsyncOperation a) || a.isDone));
				if (ready) Step(c);
			}
			s_Routines.RemoveAll(c => c.m_Done);
		}

		internal static IEnumerable<Assembly> Assemblies()
		{
			var seen = new HashSet<string>();
			var q = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			var r = new List<Assembly>();
			while (q.Count > 0)
			{
				Assembly a = q.Dequeue();
				if (!seen.Add(a.FullName) || a.IsDynamic) continue;
				string n = a.GetName().Name;
				if (n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || n == "mscorlib" || n == "netstandard") continue;
				r.Add(a);
				foreach (AssemblyName rn in a.GetReferencedAssemblies())
					if (!seen.Contains(rn.FullName))
						try { q.Enqueue(Assembly.Load(rn)); } catch (Exception) { }
			}
			return r.Where(a => a == typeof(Object).Assembly || a.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine"));
		}
	}
}
