// Stand-in for the game server: users, scores, posted objects and uploaded files in memory, HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	public class Server : IDisposable
	{
		class User
		{
			public string Session, Token;
			public ulong Id;
			public JsonObject Info = new JsonObject();
			public Dictionary<string, long> Scores = new Dictionary<string, long>();
		}

		class StoredFile
		{
			public string Name;
			public byte[] Data;
		}

		readonly HttpListener m_Listener = new HttpListener();
		readonly List<User> m_Users = new List<User>();
		readonly List<JsonObject> m_Objects = new List<JsonObject>();
		readonly List<StoredFile> m_Files = new List<StoredFile>();
		string m_Base;

		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				System.Console.Error.WriteLine("usage: GameServer <port> [seed.json]");
				return 2;
			}
			Server s = Start(int.Parse(args[0]), args.Length > 1 ? args[1] : null);
			System.Console.WriteLine("game server on " + s.m_Base + " with " + s.m_Users.Count + " users");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		// seed: { "users": [ { "session", "csrftoken", "id", "nickname", "scores": { "<key>": n } } ] }
		public static Server Start(int port, string seedPath)
		{
			Server s = new Server();
			s.m_Base = "http://127.0.0.1:" + port + "/";
			if (!string.IsNullOrEmpty(seedPath))
			{
				foreach (JsonNode u in JsonNode.Parse(File.ReadAllText(seedPath))["users"].AsArray())
				{
					User user = new User { Session = (string)u["session"], Token = (string)u["csrftoken"], Id = (ulong)u["id"] };
					user.Info["nickname"] = (string)u["nickname"];
					if (u["scores"] != null)
					{
						foreach (var kv in u["scores"].AsObject())
						{
							user.Scores[kv.Key] = (long)kv.Value;
						}
					}
					s.m_Users.Add(user);
				}
			}
			s.m_Listener.Prefixes.Add(s.m_Base);
			s.m_Listener.Start();
			Task.Run(s.Loop);
			return s;
		}

		public void Dispose()
		{
			m_Listener.Close();
		}

		async Task Loop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = await m_Listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Handle(ctx));
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			string type = "application/json";
			byte[] body;
			int status;
			try
			{
				lock (m_Users)
				{
					status = Route(ctx.Request, out body, ref type);
				}
			}
			catch (Exception e)
			{
				status = 400;
				body = Json(new JsonObject { ["error"] = e.Message });
			}
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = type;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}

		static byte[] Json(JsonNode n)
		{
			return Encoding.UTF8.GetBytes(n.ToJsonString());
		}

		int Route(HttpListenerRequest req, out byte[] body, ref string type)
		{
			string[] p = req.Url.AbsolutePath.Trim('/').Split('/');
			string q(string name, string def) => req.QueryString[name] ?? def;
			bool post = req.HttpMethod == "POST";
			if (p[0] == "files" || p[0] == "pages")
			{
				StoredFile f = m_Files[int.Parse(p[1])];
				if (p[0] == "pages")
				{
					type = "text/html";
					string link = m_Base + "files/" + p[1] + "/" + f.Name;
					body = Encoding.UTF8.GetBytes("<html><body><a href=\"" + link + "\">" + f.Name + "</a></body></html>");
					return 200;
				}
				type = f.Name.EndsWith(".jpg") ? "image/jpeg" : "application/octet-stream";
				body = f.Data;
				return 200;
			}

			string session = req.Cookies["sessionid"]?.Value;
			User user = m_Users.FirstOrDefault(u => u.Session == session);
			if (user == null || (post && user.Token != null && req.Headers["X-CSRFToken"] != user.Token))
			{
				body = Json(new JsonObject { ["error"] = user == null ? "unknown session" : "bad csrf token" });
				return user == null ? 401 : 403;
			}
			MemoryStream raw = new MemoryStream();
			req.InputStream.CopyTo(raw);
			string text = Encoding.UTF8.GetString(raw.ToArray());
			string route = req.HttpMethod + " " + p[1] + (p.Length > 3 ? " " + p[3] : "");

			if (route == "POST campaign")
			{
				// keeps the best score per key
				long value = (long)JsonNode.Parse(text)["value"];
				user.Scores[p[2]] = Math.Max(value, user.Scores.GetValueOrDefault(p[2], long.MinValue));
				body = Json(UserJson(user));
				return 200;
			}
			if (route == "GET rank")
			{
				string key = p[2];
				List<User> ranked = m_Users.Where(u => u.Scores.ContainsKey(key)).OrderByDescending(u => u.Scores[key]).ThenBy(u => u.Id).ToList();
				JsonArray top = new JsonArray();
				foreach (User u in ranked.Take(int.Parse(q("top", "10"))))
				{
					top.Add(new JsonObject { ["user"] = u.Info.DeepClone(), ["score"] = u.Scores[key] });
				}
				int rank = ranked.IndexOf(user);
				JsonObject entry = new JsonObject { ["top"] = top, ["rank"] = rank < 0 ? null : JsonValue.Create(rank), ["score"] = rank < 0 ? null : JsonValue.Create(user.Scores[key]) };
				body = Json(new JsonObject { [key] = entry, ["user"] = user.Info.DeepClone() });
				return 200;
			}
			if (route == "POST users")
			{
				foreach (var kv in JsonNode.Parse(text).AsObject())
				{
					user.Info[kv.Key] = kv.Value?.DeepClone();
				}
				body = Json(UserJson(user));
				return 200;
			}
			if (route == "POST objects")
			{
				JsonObject o = JsonNode.Parse(text).AsObject();
				o["id"] = m_Objects.Count + 1;
				o["owner"] = user.Id;
				m_Objects.Add(o);
				body = Json(o);
				return 201;
			}
			if (route == "GET users objects")
			{
				// newest first
				ulong owner = ulong.Parse(p[2]);
				var list = m_Objects.Where(o => (ulong)o["owner"] == owner).Reverse().Skip(int.Parse(q("offset", "0"))).Take(int.Parse(q("limit", "20")));
				body = Json(new JsonArray(list.Select(o => o.DeepClone()).ToArray()));
				return 200;
			}
			if (route == "POST users files")
			{
				string name = Path.GetFileName(q("name", "file"));
				m_Files.Add(new StoredFile { Name = name, Data = raw.ToArray() });
				string link = m_Base + "files/" + (m_Files.Count - 1) + "/" + name;
				body = Json(new JsonObject { ["link"] = link, ["thumb"] = link + "?thumb", ["page"] = m_Base + "pages/" + (m_Files.Count - 1) });
				return 201;
			}
			body = Json(new JsonObject { ["error"] = "not found" });
			return 404;
		}

		JsonObject UserJson(User u)
		{
			JsonObject campaign = new JsonObject();
			foreach (var kv in u.Scores)
			{
				campaign[kv.Key] = new JsonObject { ["value"] = kv.Value };
			}
			JsonObject o = u.Info.DeepClone().AsObject();
			o["id"] = u.Id;
			o["custom2"] = new JsonObject { ["campaign"] = campaign };
			return o;
		}
	}
}
