using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class NetworkTests : IDisposable
{
	readonly string m_Dir = Directory.CreateTempSubdirectory("net").FullName;
	GameServer.Server m_Server;
	ARCameraNetwork m_Net;
	readonly TextWriter m_Out = System.Console.Out;

	// Game server seeded from the example (player 900, anna 4200, bo 2500, chen none), the host signed in with the session.
	void Boot(string session)
	{
		m_Server?.Dispose();
		var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		m_Server = GameServer.Server.Start(port, TestHost.Repo("example/server-seed.json"));
		TestHost.Boot(s =>
		{
			s["custom2"] = "{\"custom2\":{\"campaign\":{\"zombie_rank_total\":{\"value\":900}}}}";
			s["configuration"]["server"] = "http://127.0.0.1:" + port + "/";
			s["configuration"]["sessionid"] = session;
		});
		m_Net = GameObject.Find("Global").GetComponent<UnityScene>().network;
	}

	static bool Until(Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++)
		{
			Thread.Sleep(10);
			Player.Frame();
		}
		return done();
	}

	UnityWebRequest Run(Func<Action<UnityWebRequest>, IEnumerator> call)
	{
		UnityWebRequest got = null;
		m_Net.StartCoroutine(call(r => got = r));
		Assert.True(Until(() => got != null));
		return got;
	}

	public void Dispose()
	{
		System.Console.SetOut(m_Out);
		m_Server?.Dispose();
	}

	[Fact]
	public void NetworkTestButtonsReachServer()
	{
		Boot("session-1");
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		Host.Execute("call EntryUI/NetworkTest UiNetworkTest RequestPostObj");
		Host.Execute("call EntryUI/NetworkTest UiNetworkTest GetUserData");
		Assert.True(Until(() => log.ToString().Contains("\"owner\":53") && log.ToString().Contains("demo_Unity")));
		Host.Execute("call EntryUI/NetworkTest UiNetworkTest RequestGetObjects");
		Assert.True(Until(() => log.ToString().Contains("[{") && log.ToString().Contains("VuforiaUnityTest")));
		Assert.Contains("\"user\":{\"nickname\":\"demo_Unity\"}", Run(cb => m_Net.GetRank("zombie_rank_total", cb)).downloadHandler.text);
	}

	RankData GameOver(int time)
	{
		Host.Execute("load ZombieDefence");
		Host.Execute("set ZombieDefenceGameController ZombieDefenceGameController m_TimeCounter " + time);
		Host.Execute("call ZombieDefenceGameController ZombieDefenceGameController GameOver");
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
		Assert.Equal("player", grid.GetChild(1).GetComponent<RankDataItem>().m_UserName);
		Assert.Equal("2", Ranking(rank));
		Assert.Contains("\"value\":3000", PlatformHelper.GetCustom2());
		// Not a new best: only the list is fetched; past m_MaxUserNum the user is not in the charts.
		rank.gameObject.SetActive(false);
		rank.RankResult = 100;
		rank.m_MaxUserNum = 1;
		rank.gameObject.SetActive(true);
		Assert.True(Until(() => grid.childCount == 1 && Ranking(rank) == Localization.L_NOT_IN_CHARTS));
		Assert.Contains("\"score\":3000", Run(cb => m_Net.GetRank("zombie_rank_total", cb)).downloadHandler.text);
	}

	[Fact]
	public void OfflineGameOverUploadsWhenNetworkReturns()
	{
		Boot("session-1");
		org.cocos2dx.lua.AppActivity.SetNetwork(false);
		RankData rank = GameOver(5000);
		Player.RunFrames(5);
		rank.onUiShow();
		Player.RunFrames(2);
		Assert.Contains(Localization.L_NET_ERROR, Host.Execute("tree"));
		Assert.Contains("\"score\":900", Run(cb => m_Net.GetRank("zombie_rank_total", cb)).downloadHandler.text);
		org.cocos2dx.lua.AppActivity.SetNetwork(true);
		Assert.True(Until(() => Ranking(rank) == "1"));
		Assert.Contains("\"value\":5000", PlatformHelper.GetCustom2());
	}

	[Fact]
	public async System.Threading.Tasks.Task UploadFileMovesAndUploads()
	{
		Boot("session-1");
		string path = Path.Combine(m_Dir, "photo.jpg");
		byte[] bytes = { 0xff, 0xd8, 1, 2, 3 };
		File.WriteAllBytes(path, bytes);
		ARCameraNetwork.UploadFileRequest got = null;
		m_Net.UploadFile(path, 53, r => got = r);
		Assert.True(Until(() => got != null));
		Assert.False(File.Exists(path));
		Assert.Contains("FileTrans/53/", got.mNewPath);
		Assert.Equal(bytes, File.ReadAllBytes(got.mNewPath));
		JsonNode res = JsonNode.Parse(got.mResult);
		Assert.NotNull(res["thumb"]);
		Assert.NotNull(res["page"]);
		Assert.Equal(bytes, await new HttpClient().GetByteArrayAsync((string)res["link"]));
	}

	[Fact]
	public void UnknownSessionIsRefused()
	{
		Boot("stranger");
		Assert.True(m_Net.HasLogin());
		Assert.Equal(401, Run(cb => m_Net.GetRank("zombie_rank_total", cb)).responseCode);
		string path = Path.Combine(m_Dir, "photo.jpg");
		File.WriteAllText(path, "x");
		bool called = false;
		m_Net.UploadFile(path, 53, r => called = r == null);
		Assert.True(Until(() => called));
		Assert.True(File.Exists(path));
		Boot("");
		Assert.False(m_Net.HasLogin());
	}
}
