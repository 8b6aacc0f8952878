// Unity engine stand-in: SceneManager and Scene (scenes are registered by the host as code that builds their objects).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Application
	{
		public static bool CanStreamedLevelBeLoaded(string levelName) { return SceneManagement.SceneManager.Index(levelName, false) >= 0; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal int m_Index;
		internal string m_Name;
		public string name { get { return m_Name; } }
		public int buildIndex { get { return m_Index; } }
	}

	public static class SceneManager
	{
		static readonly List<(string name, Action build)> s_Scenes = new List<(string, Action)>();
		static readonly List<(int index, AsyncOperation op)> s_Pending = new List<(int, AsyncOperation)>();
		static Scene s_Active = new Scene { m_Index = -1 };

		public static event Events.UnityAction<Scene> sceneUnloaded;

		public static void Register(string name, Action build) { s_Scenes.Add((name, build)); }
		public static Scene GetActiveScene() { return s_Active; }

		// An unknown name loads nothing and logs an error, as the engine does.
		internal static int Index(string name, bool log = true)
		{
			int i = s_Scenes.FindIndex(s => s.name == name);
			if (i < 0 && log) Debug.LogError("No scene named '" + name + "' is registered: nothing is loaded.");
			return i;
		}

		public static void LoadScene(string sceneName)
		{
			int i = Index(sceneName);
			// The scene is built at once, whereas Unity finishes a LoadScene in the next frame.
			if (i >= 0) Load(i);
		}
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			int i = Index(sceneName);
			return i < 0 ? null : Queue(i);
		}

		static AsyncOperation Queue(int i)
		{
			var op = new AsyncOperation();
			s_Pending.Add((i, op));
			return op;
		}

		internal static void LoadPending()
		{
			var p = s_Pending.ToArray();
			s_Pending.Clear();
			foreach (var (i, op) in p)
			{
				Load(i);
				op.Finish();
			}
		}

		static void Load(int i)
		{
			foreach (GameObject go in GameObject.s_All.ToArray())
				if (go.transform.parent == null && !go.m_Keep) go.Kill();
			if (s_Active.m_Index >= 0) sceneUnloaded?.Invoke(s_Active);
			s_Active = new Scene { m_Index = i, m_Name = s_Scenes[i].name };
			Player.Build(s_Scenes[i].build);
		}

		internal static void Clear()
		{
			s_Scenes.Clear();
			s_Pending.Clear();
			s_Active = new Scene { m_Index = -1 };
			sceneUnloaded = null;
		}
	}
}
