using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;

// The tests' way in: a fresh copy of the example's host settings, edited per test, booted by the start.
public static class TestHost
{
	public static string Repo(string file)
	{
		string d = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(d, file)))
		{
			d = Path.GetDirectoryName(d);
		}
		return Path.Combine(d, file);
	}

	// The copy's path; the run's data folder lies beside it.
	public static string Settings(Action<JsonNode> edit = null)
	{
		JsonNode s = JsonNode.Parse(File.ReadAllText(Repo("example/settings.json")));
		edit?.Invoke(s);
		string path = Path.Combine(Directory.CreateTempSubdirectory("test").FullName, "settings.json");
		File.WriteAllText(path, s.ToJsonString());
		return path;
	}

	public static string Boot(Action<JsonNode> edit = null)
	{
		string path = Settings(edit);
		Host.Boot(path);
		return path;
	}

	// Start commands, one a line; what they print, a line each.
	public static string Run(params string[] lines)
	{
		return string.Join("\n", Array.ConvertAll(lines, Host.Execute));
	}

	// What the run printed (the project's and the stand-ins' logs).
	public static string Logged(Action run)
	{
		TextWriter o = System.Console.Out;
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		try
		{
			run();
		}
		finally
		{
			System.Console.SetOut(o);
		}
		return log.ToString();
	}

	public static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text;
	}

	public static bool Active(string path)
	{
		return GameObject.Find(path) != null;
	}

	static GameServer.Server s_Server;

	// A new game server seeded from the example, on a free port; the answer is its address for the settings.
	public static string Server()
	{
		s_Server?.Dispose();
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		s_Server = GameServer.Server.Start(port, Repo("example/server-seed.json"));
		return "http://127.0.0.1:" + port + "/";
	}

	// Frames at a real pace until done (answers from the server arrive meanwhile), for five seconds at most.
	public static bool Until(Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++)
		{
			Thread.Sleep(10);
			Player.Frame();
		}
		return done();
	}
}
