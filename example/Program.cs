// The start: plays the host's part (settings, global object, scenes) and turns typed commands into touches, keys, host messages and frames.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Set by the first Boot; any later Boot resets the player before starting again.
	/// </summary>
	static bool s_Started;
	/// <summary>
	/// Counts picture commands. A running noise feed stops once its token is no longer the latest
	/// count.
	/// </summary>
	static int s_Feed;

	// Scenes by build index, with the class that builds each.
	static readonly string[][] s_Scenes =
	{
		new[] { "EntryScene", "EntryScene" },
		new[] { "ARCamera", "ARCameraScene" },
		new[] { "ZombieDefence", "ZombieDefenceScene" },
		new[] { "QuavilorGame", "ScanScene" },
	};

	/// <summary>
	/// Lets call, set and get reach private, instance and static members alike.
	/// </summary>
	const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	public static void Boot(string settingsPath)
	{
		// A full path, so GetDirectoryName below has a folder even when only a bare file name is
		// given.
		settingsPath = Path.GetFullPath(settingsPath);
		if (s_Started)
		{
			Player.Reset();
		}
		// A fresh process: the cache path is found again at start.
		Console.MainConsole.CachePath = null;
		org.cocos2dx.lua.AppActivity.LoadSettings(settingsPath);
		string data = JsonDocument.Parse(File.ReadAllText(settingsPath)).RootElement.GetProperty("persistentDataPath").GetString();
		// persistentDataPath is taken relative to the settings file's folder; Path.Combine keeps
		// it unchanged when it is an absolute path.
		Player.Start(Path.Combine(Path.GetDirectoryName(settingsPath), data));
		s_Started = true;
		// The global object is built before the scenes, because their builders find it by name.
		Player.Build(GlobalObject.Build);
		foreach (string[] s in s_Scenes)
		{
			// Each builder is the public static parameterless Build method of the class named in
			// s_Scenes. A missing class or method stops the boot with an exception.
			SceneManager.Register(s[0], (Action)Delegate.CreateDelegate(typeof(Action), typeof(Host).Assembly.GetType(s[1]).GetMethod("Build")));
		}
		SceneManager.LoadScene("EntryScene");
		Player.Frame();
	}

	public static string Execute(string line)
	{
		// Splits the line into the command and the rest. The rest is split again on single spaces,
		// so doubled spaces produce empty words.
		string[] w = line.Trim().Split(' ', 2);
		string rest = w.Length > 1 ? w[1] : "";
		string[] a = rest.Split(' ');
		switch (w[0])
		{
			case "call":
			{
				object c = Target(a[0], a[1]);
				// Each parameter takes one word, the first one all the words left over.
				int n = a.Length - 3;
				// n is the number of argument words. With none, the first method of that name with
				// no parameters is chosen. Otherwise the first method with 1 to n parameters is
				// chosen, so an overload with fewer parameters may win.
				MethodInfo m = Array.Find(c.GetType().GetMethods(ANY), x => x.Name == a[2] && (n == 0 ? x.GetParameters().Length == 0 : x.GetParameters().Length is > 0 and var l && l <= n));
				if (m == null)
				{
					throw new ArgumentException("no method " + a[2]);
				}
				ParameterInfo[] ps = m.GetParameters();
				string[] v = a.Skip(3).ToArray();
				// Surplus words go into the first parameter. For example, "call UI/Box Comp Say
				// hello big world" gives v = hello, big, world; for Say(string), k = 3 - 1 + 1 =
				// 3, so v becomes the single word "hello big world".
				int k = v.Length - ps.Length + 1;
				if (k > 1)
				{
					v = v.Skip(k).Prepend(string.Join(" ", v.Take(k))).ToArray();
				}
				object r = Invoke(m, c, Array.ConvertAll(ps, q => To(v[q.Position], q.ParameterType)));
				// A returned IEnumerator runs as a coroutine on the component, which must then be
				// a MonoBehaviour.
				if (r is System.Collections.IEnumerator e)
				{
					((MonoBehaviour)c).StartCoroutine(e);
					return "";
				}
				return r == null ? "" : "= " + r;
			}
			case "send":
			{
				GameObject go = Find(a[0]);
				// The words after the method name are joined into one string argument.
				if (a.Length > 2)
				{
					go.SendMessage(a[1], string.Join(" ", a, 2, a.Length - 2));
				}
				else
				{
					go.SendMessage(a[1]);
				}
				return "";
			}
			case "type":
				// The text is everything after the path, with its inner spaces kept.
				Find(a[0]).GetComponent<InputField>().text = rest.Substring(a[0].Length).Trim();
				return "";
			case "key":
				Input.PressKey(a[0]);
				return "";
			case "touch":
				return Touch(Find(a[0]));
			case "hold":
			{
				GameObject go = Find(a[0]);
				// The event has no event system, and the handlers receive the same object on down
				// and on up.
				PointerEventData p = new PointerEventData(null);
				foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>())
				{
					h.OnPointerDown(p);
				}
				// The press lasts this many frames before the pointer comes up.
				Player.RunFrames(int.Parse(a[1]));
				foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>())
				{
					h.OnPointerUp(p);
				}
				return "";
			}
			case "picture":
			{
				// The count rises for every kind of picture, so any new picture command ends an
				// earlier noise feed.
				int token = ++s_Feed, n = a.Length > 1 ? int.Parse(a[1]) : 0;
				if (a[0] == "noise")
				{
					Feed(token, new System.Random(n));
				}
				else
				{
					// A steady picture, set once; it stays until the next picture command.
					Camera.hostPicture = Picture(a[0], n, null);
				}
				return "";
			}
			case "frames":
				Player.RunFrames(int.Parse(a[0]));
				return "";
			case "wait":
				// Frames at the device's pace, so answers from the network and the host arrive meanwhile.
				for (int i = (int)(float.Parse(a[0], CultureInfo.InvariantCulture) * 30); i > 0 && !Player.Quit; i--)
				{
					// About 33 ms per frame gives 30 frames per second. For example, "wait 1.5"
					// runs 45 frames, and the loop stops early once the player quits.
					System.Threading.Thread.Sleep(33);
					Player.Frame();
				}
				return "";
			case "tree":
			{
				StringBuilder sb = new StringBuilder();
				// Only root transforms start a walk; Tree covers their children.
				foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
				{
					if (t.parent == null)
					{
						Tree(t, "", sb);
					}
				}
				return sb.ToString().TrimEnd();
			}
			case "set":
			{
				object c = Target(a[0], a[1]);
				// The value is every word after the member name, joined again with spaces.
				string v = string.Join(" ", a, 3, a.Length - 3);
				MemberInfo m = Member(c.GetType(), a[2]);
				if (m is FieldInfo f)
				{
					f.SetValue(c, To(v, f.FieldType));
				}
				else
				{
					PropertyInfo p = (PropertyInfo)m;
					p.SetValue(c, To(v, p.PropertyType));
				}
				return "";
			}
			case "get":
			{
				// A component's member ("get <path> <Component> <member>") or an engine class's ("get Screen orientation"); dots go deeper.
				object o = a.Length > 2 ? Target(a[0], a[1]) : null;
				// With only two words, the first names a UnityEngine class and its static member
				// is read; o stays null as the target.
				Type t = o != null ? o.GetType() : typeof(Screen).Assembly.GetType("UnityEngine." + a[0], true);
				foreach (string name in a[a.Length - 1].Split('.'))
				{
					MemberInfo m = Member(t, name);
					o = m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o);
					// Each step uses the runtime type of the value just read.
					t = o?.GetType();
				}
				// Collections print as their items joined with ", ", and null prints as "null".
				return "= " + (o is System.Collections.ICollection c ? string.Join(", ", c.Cast<object>()) : o ?? "null");
			}
			case "load":
				// Uses the same route as the entry scene's scene buttons.
				GameObject.Find(GlobalSettingsAr.GLOBAL_OBJ).GetComponent<Console.MainConsole>().LoadScene(a[0]);
				return "";
			case "network":
				// The host's network flag (the phone on or off line).
				org.cocos2dx.lua.AppActivity.SetNetwork(a[0] == "on" ? true : a[0] == "off" ? false : throw new ArgumentException("network on|off"));
				return "";
			case "scene":
				return SceneManager.GetActiveScene().name;
			case "help":
				return "call <path> <Component> <Method> [args] | send <path> <Method> [arg] | type <path> <text> | key <k> | touch <path>\n"
					+ "picture <pattern|flat|noise> [n] | frames <n> | wait <seconds> | hold <path> <frames> | tree | set <path> <Component> <field> <value> (x,y,z)\n"
					+ "get <path> <Component> <member[.member]> | get <Screen|Physics|...> <member>\n"
					+ "load <scene> | scene | network <on|off> | help";
		}
		// An unknown command throws; Main prints the message and reads the next line.
		throw new ArgumentException("unknown command " + w[0] + " (help lists them)");
	}

	// A touch on a UI button presses it when it can be pressed; on any other object it is OnMouseDown.
	static string Touch(GameObject go)
	{
		Button b = go.GetComponent<Button>();
		if (b == null)
		{
			Player.Touch(go);
			return "";
		}
		// A press needs the button to be active and enabled, and every CanvasGroup from the button
		// up to the root to be interactable. One non-interactable group anywhere above it blocks
		// the press.
		bool can = go.activeInHierarchy && b.enabled;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			CanvasGroup g = t.GetComponent<CanvasGroup>();
			can &= g == null || g.interactable;
		}
		if (!can)
		{
			return "not interactable: " + go.name;
		}
		// Calls the listeners directly, without a pointer event.
		b.onClick.Invoke();
		return "";
	}

	// The device camera's picture: a steady pattern (shifted by n pixels), one flat grey (level n of 255), or noise (seed n) that changes every frame.
	static Texture2D Picture(string kind, int n, System.Random noise)
	{
		// Only a noise source allows a kind other than pattern or flat, so "noise" is valid only
		// when it comes through Feed.
		if (kind != "pattern" && kind != "flat" && noise == null)
		{
			throw new ArgumentException("picture pattern|flat|noise [n]");
		}
		const int W = 160, H = 120;
		Color[] c = new Color[W * H];
		for (int i = 0; i < c.Length; i++)
		{
			// In the pattern, 16-pixel squares alternate between 0.9 and 0.2, shifted by n. For n
			// = 8, the first pixel has x = 8 and y = 0; 8 / 16 + 0 = 0 is even, so v = 0.9 and the
			// colour is (0.9, 0.125, 0.1). Flat with n = 128 gives grey 0.502.
			int x = i % W + n, y = i / W;
			float v = noise != null ? (float)noise.NextDouble() : kind == "flat" ? n / 255f : (x / 16 + y / 16) % 2 == 0 ? 0.9f : 0.2f;
			c[i] = kind == "pattern" ? new Color(v, x % 64 / 64f, 1f - v) : new Color(v, v, v);
		}
		Texture2D tex = new Texture2D(W, H);
		tex.SetPixels(c);
		// Apply uploads the pixels that SetPixels wrote.
		tex.Apply();
		return tex;
	}

	static void Feed(int token, System.Random r)
	{
		// A feed whose token is out of date stops without posting itself again.
		if (token == s_Feed)
		{
			Camera.hostPicture = Picture("noise", 0, r);
			// Posts itself again, so each run draws the next random picture from the same
			// generator.
			Player.Post(() => Feed(token, r));
		}
	}

	static void Tree(Transform t, string indent, StringBuilder sb)
	{
		// An inactive object is left out together with all its children, even active ones.
		if (!t.gameObject.activeSelf)
		{
			return;
		}
		Text text = t.GetComponent<Text>();
		InputField input = t.GetComponent<InputField>();
		sb.Append(indent).Append(t.name).Append(text != null ? " \"" + text.text + "\"" : "").Append(input != null ? " [" + input.text + "]" : "").Append('\n');
		for (int i = 0; i < t.childCount; i++)
		{
			Tree(t.GetChild(i), indent + "  ", sb);
		}
	}

	// Path "Root/child/child": the root is an active object, the rest may be inactive.
	static GameObject Find(string path)
	{
		int i = path.IndexOf('/');
		// GameObject.Find sees only active objects, but Transform.Find below also finds inactive
		// children.
		GameObject root = GameObject.Find(i < 0 ? path : path.Substring(0, i));
		Transform t = root == null ? null : i < 0 ? root.transform : root.transform.Find(path.Substring(i + 1));
		if (t == null)
		{
			throw new ArgumentException("no object " + path);
		}
		return t.gameObject;
	}

	// A field, else a property, of that name, for set and get.
	static MemberInfo Member(Type t, string name)
	{
		// A field wins over a property with the same name.
		return (MemberInfo)t.GetField(name, ANY) ?? t.GetProperty(name, ANY) ?? throw new ArgumentException("no member " + name + " on " + t.Name);
	}

	// The object itself ("GameObject"), else its component of that class.
	static object Target(string path, string type)
	{
		GameObject go = Find(path);
		if (type == "GameObject")
		{
			return go;
		}
		foreach (Component c in go.GetComponents<Component>())
		{
			// By its class or a base class: "Transform" also finds a RectTransform.
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
			{
				// Compares the bare class name without its namespace, and stops before Component
				// itself.
				if (t.Name == type)
				{
					return c;
				}
			}
		}
		throw new ArgumentException("no " + type + " on " + go.name);
	}

	static object To(string v, Type t)
	{
		// Objects and components are given as paths and found in the same way as the command's own
		// path; a missing component gives null.
		if (t == typeof(GameObject))
		{
			return Find(v);
		}
		if (typeof(Component).IsAssignableFrom(t))
		{
			return Find(v).GetComponent(t);
		}
		if (t == typeof(Vector3))
		{
			float[] p = Array.ConvertAll(v.Split(','), x => float.Parse(x, CultureInfo.InvariantCulture));
			return new Vector3(p[0], p[1], p[2]);
		}
		if (t.IsEnum)
		{
			return Enum.Parse(t, v);
		}
		// Any other type goes through Convert.ChangeType in the invariant culture, so decimals use
		// a dot.
		return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
	}

	static object Invoke(MethodInfo m, object target, object[] args)
	{
		try
		{
			return m.Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			// Rethrows the method's own exception with its stack, so Main prints its message
			// instead of the wrapper's.
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			return null;
		}
	}

	public static int Main(string[] args)
	{
		// With no argument, the settings come from example/settings.json, relative to the working
		// directory.
		Boot(args.Length > 0 ? args[0] : "example/settings.json");
		TextReader input = args.Length > 1 ? new StreamReader(args[1]) : System.Console.In;
		string line;
		while (!Player.Quit && (line = input.ReadLine()) != null)
		{
			// Blank lines and lines starting with # are skipped, so scripts can hold comments.
			if (line.Trim().Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			// Commands are echoed when they come from a file or piped input, so the output shows
			// what ran.
			if (args.Length > 1 || System.Console.IsInputRedirected)
			{
				System.Console.WriteLine("> " + line);
			}
			try
			{
				string o = Execute(line);
				if (o.Length > 0)
				{
					System.Console.WriteLine(o);
				}
			}
			catch (Exception e)
			{
				// A failing command prints its message, and the loop goes on to the next line.
				System.Console.WriteLine("error: " + e.Message);
			}
		}
		return 0;
	}
}
