using System;
using System.IO;
using System.Text.Json.Nodes;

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
}
