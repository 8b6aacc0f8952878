// Unity engine stand-in: Time, Application, Screen, Input, Debug, the script attributes and UnityEngine.Events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameSeconds = 1f / 30f;
		internal static double s_Time, s_Unscaled;
		internal static float s_Delta = FrameSeconds;
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return s_Delta; } }
		public static float time { get { return (float)s_Time; } }
		public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
		public static int frameCount { get; internal set; }
	}

	public enum RuntimePlatform { Android = 11 }

	public static partial class Application
	{
		/// <summary>
		/// The platform is always Android here, unlike Unity, which reports the platform the player
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string persistentDataPath { get; internal set; } = "";
		public static void Quit() { Player.Quit = true; }
	}

	public enum ScreenOrientation { Portrait = 1, AutoRotation = 5 }

	public static partial class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
	}

	public static partial class Input
	{
		static HashSet<string> s_Next = new HashSet<string>(), s_Down = new HashSet<string>();
		public static void PressKey(string key) { lock (s_Next) s_Next.Add(key.ToLowerInvariant()); }
		/// <summary>
		/// Any key name is accepted here; Unity throws an ArgumentException for a key name it does
		/// not know.
		/// </summary>
		public static bool GetKeyDown(string name) { return s_Down.Contains(name.ToLowerInvariant()); }
		internal static void BeginFrame() { lock (s_Next) { s_Down = s_Next; s_Next = new HashSet<string>(); } }
		internal static void Clear() { s_Down.Clear(); }
		internal static void Reset() { lock (s_Next) s_Next.Clear(); s_Down.Clear(); }
	}

	public static class Debug
	{
		static void Write(string level, object m) { System.Console.Out.WriteLine("[" + level + "] " + (m ?? "Null")); }
		public static void Log(object message) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogException(Exception e) { Write("Exception", e); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type a) { m_Type0 = a; }
		public RequireComponent(Type a, Type b) { m_Type0 = a; m_Type1 = b; }
	}
	public enum RuntimeInitializeLoadType { AfterSceneLoad, BeforeSceneLoad }
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
	{
		public RuntimeInitializeLoadType loadType { get; }
		public RuntimeInitializeOnLoadMethodAttribute() { }
		public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
	}
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class PropertyAttribute : Attribute { }
	/// <summary>
	/// The header text is dropped here; Unity keeps it in the attribute's header field.
	/// </summary>
	public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	/// <summary>
	/// The bounds are dropped here; Unity keeps them in the attribute's min and max fields.
	/// </summary>
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		internal List<Delegate> m_Calls = new List<Delegate>();
		protected void Add(Delegate d) { m_Calls.Add(d); }
		protected void Remove(Delegate d) { m_Calls.Remove(d); }
		protected Delegate[] Calls() { return m_Calls.ToArray(); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke()
		{
			foreach (UnityAction a in Calls()) a();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> a in Calls()) a(arg0);
		}
	}
}
