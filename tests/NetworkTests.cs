using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;
using static TestHost;

public class NetworkTests : IDisposable
{
	ARCameraNetwork m_Net;
	readonly TextWriter m_Out = System.Console.Out;

	// Game server seeded from the example (player 900, anna 4200, bo 2500, chen none), the host signed in with the session.
	string Boot(string session)
	{
		string server = TestHost.Server();
		string path = TestHost.Boot(s =>
		{
			s["custom2"] = "{\"custom2\":{\"campaign\":{\"zombie_rank_total\":{\"value\":900}}}}";
			s["configuration"]["server"] = server;
			s["configuration"]["sessionid"] = session;
		});
		m_Net = GameObject.Find("Global").GetComponent<UnityScene>().network;
		return path;
	}

	UnityWebRequest Request(Func<Action<UnityWebRequest>, IEnumerator> call)
	{
		UnityWebRequest got = null;
		m_Net.StartCoroutine(call(r => got = r));
		Assert.True(Until(() => got != null));
		return got;
	}

	public void Dispose()
	{
		System.Console.SetOut(m_Out);
	}

	[Fact]
	public void NetworkTestButtonsReachServer()
	{
		Boot("session-1");
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		Run("call EntryUI/NetworkTest UiNetworkTest RequestPostObj", "call EntryUI/NetworkTest UiNetworkTest GetUserData");
		Assert.True(Until(() => log.ToString().Contains("\"owner\":53") && log.ToString().Contains("demo_Unity")));
		Run("call EntryUI/NetworkTest UiNetworkTest RequestGetObjects");
		Assert.True(Until(() => log.ToString().Contains("[{") && log.ToString().Contains("VuforiaUnityTest")));
		Assert.Contains("\"user\":{\"nickname\":\"demo_Unity\"}", Request(cb => m_Net.GetRank("zombie_rank_total", cb)).downloadHandler.text);
	}

	RankData GameOver(int time)
	{
		Run("load ZombieDefence", "set ZombieDefenceGameController ZombieDefenceGameController m_TimeCounter " + time, "call ZombieDefenceGameController ZombieDefenceGameController GameOver");
		return GameObject.Find("ZombieDefenceGameController").GetComponent<ZombieDefence.ZombieDefenceGameController>().m_GameOverUI.GetComponent<RankData>();
	}

	string Ranking(RankData rank)
	{
		return rank.m_UserScore.transform.Find("Ranking").GetComponent<Text>().text;
	}

	[Fact]
	public void GameOverUploadsBestScoreAndShowsRanks()
	{
		Boot("session-1");
		RankData rank = GameOver(3000);
		Transform grid = rank.m_PaihangGridUI.transform;
		Assert.True(Until(() => grid.childCount == 3));
		Run("frames 1");
		Assert.Equal("player", grid.GetChild(1).Find("Name").GetComponent<Text>().text);
		Assert.Equal("2", Ranking(rank));
		Assert.Contains("\"value\":3000", PlatformHelper.GetCustom2());
		// Not a new best: only the list is fetched; past m_MaxUserNum the user is not in the charts.
		rank.gameObject.SetActive(false);
		rank.RankResult = 100;
		rank.m_MaxUserNum = 1;
		rank.gameObject.SetActive(true);
		Assert.True(Until(() => grid.childCount == 1 && Ranking(rank) == Localization.L_NOT_IN_CHARTS));
		Assert.Contains("\"score\":3000", Request(cb => m_Net.GetRank("zombie_rank_total", cb)).downloadHandler.text);
	}

	// Offline: the game over panel's show clip brings the network toast once, nothing reaches the server
	// (not even the player's gold), and the score goes up by itself once the network is back.
	[Fact]
	public void OfflineGameOverToastsOnceSendsNothingAndUploadsWhenTheNetworkIsBack()
	{
		Boot("session-1");
		Run("network off");
		RankData rank = GameOver(5000);
		Run("frames 20");
		Assert.Single(Regex.Matches(Run("tree"), Localization.L_NET_ERROR));
		Run("frames 70", "call Canvas/GameOverUI Animator Play GameOverShow", "frames 20");
		Assert.DoesNotContain(Localization.L_NET_ERROR, Run("tree"));
		Run("network on");
		Assert.True(Until(() => Ranking(rank) == "1"));
		Assert.Contains("\"value\":5000", PlatformHelper.GetCustom2());
		Assert.DoesNotContain("gold", PlatformHelper.GetCustom2());
	}

	// With no rank entry stored yet, a game over whose upload fails fetches the rank, and the next showing sends the score again.
	[Fact]
	public void FailedUploadWithNoStoredEntryIsSentAgainOnTheNextShowing()
	{
		Boot("session-1");
		PlatformHelper.SetCustom2("{\"custom2\":{\"campaign\":{}}}");
		string server = Console.MainConsole.configuration.server;
		Console.MainConsole.configuration.server = "http://127.0.0.1:1/";
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		RankData rank = GameOver(3000);
		Assert.True(Until(() => Regex.Matches(log.ToString(), "refused").Count == 2));
		Console.MainConsole.configuration.server = server;
		rank.gameObject.SetActive(false);
		rank.gameObject.SetActive(true);
		Assert.True(Until(() => Ranking(rank) == "2"));
		Assert.Contains("\"value\":3000", PlatformHelper.GetCustom2());
	}

	// A refused answer (unknown session) leaves custom2 and the list alone; the next game over signed in uploads.
	[Fact]
	public void RefusedGameOverKeepsCustom2AndTheNextOneUploads()
	{
		string settings = Boot("stranger");
		string custom2 = PlatformHelper.GetCustom2();
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		RankData rank = GameOver(3000);
		Run("wait 1");
		Assert.Equal(custom2, PlatformHelper.GetCustom2());
		Assert.Equal(0, rank.m_PaihangGridUI.transform.childCount);
		Assert.DoesNotContain("[Exception]", log.ToString());

		JsonNode s = JsonNode.Parse(File.ReadAllText(settings));
		s["configuration"]["sessionid"] = "session-1";
		File.WriteAllText(settings, s.ToJsonString());
		Host.Boot(settings);
		rank = GameOver(3000);
		Assert.True(Until(() => rank.m_PaihangGridUI.transform.childCount == 3));
		Assert.Contains("\"value\":3000", PlatformHelper.GetCustom2());
		Assert.DoesNotContain("[Exception]", log.ToString());
	}
}
