// Stands in for the native host app's activity (org.cocos2dx.lua.AppActivity) that embeds the Unity player.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using com.unity3d.player;
using UnityEngine;

namespace org.cocos2dx.lua
{
	// State lives in the settings file the start names; changes are written back to it.
	public class AppActivity
	{
		static string s_Path;
		static JsonObject s_Settings = new JsonObject();

		// Billing answers unpaid unless a test sets this.
		public static bool Paid;
		public static string Result;
		public static readonly List<string> Events = new List<string>(), Album = new List<string>(), Shares = new List<string>(), Payments = new List<string>();

		public static void LoadSettings(string path)
		{
			s_Path = path;
			s_Settings = JsonNode.Parse(File.ReadAllText(path)).AsObject();
			UnityEngine.Networking.UnityWebRequest.s_NoNetwork = !isNetworkConnect();
			Paid = false;
			Result = null;
			Events.Clear();
			Album.Clear();
			Shares.Clear();
			Payments.Clear();
		}

		static string Str(string key)
		{
			return s_Settings[key] == null ? "" : s_Settings[key].GetValue<string>();
		}

		static void Save(string key, JsonNode value)
		{
			s_Settings[key] = value;
			File.WriteAllText(s_Path, s_Settings.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}

		static void Record(List<string> list, string what, string entry)
		{
			list.Add(entry);
			Debug.Log("[host] " + what + ": " + entry);
		}

		public static void SetNetwork(bool on)
		{
			Save("network", on);
			UnityEngine.Networking.UnityWebRequest.s_NoNetwork = !on;
		}

		public static string GetConfiguration()
		{
			return s_Settings["configuration"].ToJsonString();
		}

		public static string GetData()
		{
			return Str("data");
		}

		public static void BackToCocos(string result)
		{
			Result = result;
			Debug.Log("[host] back from unity, result: " + result);
		}

		public static bool isNetworkConnect()
		{
			return (bool)s_Settings["network"];
		}

		public static string GetCustom2()
		{
			return Str("custom2");
		}

		public static void SetCustom2(string custom2)
		{
			Save("custom2", custom2);
		}

		public static long GetGold()
		{
			return (long)s_Settings["gold"];
		}

		public static void SetGold(long gold)
		{
			Save("gold", gold);
		}

		public static string GetNickName()
		{
			return Str("nickname");
		}

		public static string GetPlayerData()
		{
			return new JsonObject { ["nickname"] = GetNickName(), ["gold"] = GetGold() }.ToJsonString();
		}

		public static void SetVideoClarity(string key)
		{
			s_Settings["configuration"]["video"] = key;
			Save("configuration", s_Settings["configuration"]);
		}

		public static void reportCustomEvent(string category, string action, string label)
		{
			Record(Events, "event", category + "|" + action + "|" + label);
		}

		public static void AddOpusNumber()
		{
			Save("opus", (s_Settings["opus"] == null ? 0 : (int)s_Settings["opus"]) + 1);
		}

		public static void SaveToAlbumPhoto(string path)
		{
			Record(Album, "album photo", path);
		}

		public static void SaveToAlbumVideo(string path)
		{
			Record(Album, "album video", path);
		}

		// Texts of the host's string table, only those the settings hold ("strings": { "20000": ... }).
		public static string GetString(int id)
		{
			JsonNode s = s_Settings["strings"] == null ? null : s_Settings["strings"][id.ToString()];
			return s == null ? "" : s.GetValue<string>();
		}

		public static string GetDefaultTitle()
		{
			return Str("defaultTitle");
		}

		public static string GetCurPrototypeName()
		{
			return Str("prototypeName");
		}

		public static string CheckSensitiveWords(string text)
		{
			foreach (JsonNode w in s_Settings["sensitiveWords"].AsArray())
			{
				if (text.Contains(w.GetValue<string>()))
				{
					return "含有敏感词：" + w.GetValue<string>();
				}
			}
			return "";
		}

		// The object the server takes: the upload's link and title, its entity records typed by prototype.
		public static string CreatePandoraObj(string json)
		{
			try
			{
				JsonNode up = JsonNode.Parse(json);
				int proto = (int)up["proto"];
				JsonArray entity = JsonNode.Parse((string)up["entity"]).AsArray();
				foreach (JsonNode e in entity)
				{
					e["type"] = proto == 89 ? "comvideo" : "comphoto";
				}
				return new JsonObject
				{
					["prototype"] = proto, ["name"] = (string)up["title"], ["description"] = (string)up["title"], ["link"] = (string)up["link"],
					["custom"] = new JsonObject { ["entityData"] = entity }
				}.ToJsonString();
			}
			catch (JsonException)
			{
				return "";
			}
		}

		public static void SharePhoto(string path, string title)
		{
			Share(path, title);
		}

		public static void ShareVideo(string path, string title)
		{
			Share(path, title);
		}

		// The share sheet answers what the settings say ("shareResult": "1" complete, "0" cancelled); complete by default.
		static void Share(string path, string title)
		{
			Record(Shares, "share", path + "|" + title);
			string answer = Str("shareResult");
			UnityPlayer.UnitySendMessage("Global", "OnShareResult", answer == "" ? "1" : answer);
		}

		// Answers with the image the settings name ("pickImage"), or empty when none is picked.
		public static void pickImage()
		{
			UnityPlayer.UnitySendMessage("Global", "OnPlatformResult", Str("pickImage"));
		}

		// Answers the shown camera pay panel (object "UIPay"), else the zombie game's controller.
		public static void DoPay(int count, int channel)
		{
			Record(Payments, "pay", count + "|" + channel + (Paid ? " paid" : " unpaid"));
			if (GameObject.Find("UIPay") != null)
			{
				UnityPlayer.UnitySendMessage("UIPay", Paid ? "OnPaySuccess" : "OnPayFailed", "");
			}
			else
			{
				UnityPlayer.UnitySendMessage("ZombieDefenceGameController", Paid ? "PaySuccess" : "PayFailed", "");
			}
		}

		// UnityPlayer.currentActivity.finishUnity: the host closes the player.
		public void finishUnity()
		{
			Debug.Log("[host] finishUnity");
			Application.Quit();
		}
	}
}
