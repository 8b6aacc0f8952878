// Unity engine stand-in: Resources.Load of prefabs that the host registers by path.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

		// Host side: makes a prefab loadable under a path, as the Resources folder would.
		public static void Register(string path, Object asset)
		{
			s_Assets[path] = asset;
		}

		internal static void Reset()
		{
			s_Assets.Clear();
		}

		public static Object Load(string path)
		{
			Object o;
			return path != null && s_Assets.TryGetValue(path, out o) ? o : null;
		}
	}
}
