// Unity engine stand-in: SceneManager and Scene (scenes are registered by the host as code that builds their objects).
using System;
using System.Collections.Generic;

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

		public static void Register(string name, Action build) { s_Scenes.Add((name, build)); }
		public static Scene GetActiveScene() { return s_Active; }

		static int Index(string name)
		{
			int i = s_Scenes.FindIndex(s => s.name == name);
			if (i < 0) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			return i;
		}
		static void Check(int i)
		{
			if (i < 0 || i >= s_Scenes.Count) throw new ArgumentException("Scene with build index " + i + " couldn't be loaded.");
		}

		public static void LoadScene(string sceneName) { Load(Index(sceneName)); }
		public static void LoadScene(int sceneBuildIndex) { Check(sceneBuildIndex); Load(sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Queue(Index(sceneName)); }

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
			s_Active = new Scene { m_Index = i, m_Name = s_Scenes[i].name };
			Player.Build(s_Scenes[i].build);
		}

		internal static void Clear()
		{
			s_Scenes.Clear();
			s_Pending.Clear();
			s_Active = new Scene { m_Index = -1 };
		}
	}
}
