using System.IO;
using System.Text.Json.Nodes;
using Xunit;
using static TestHost;

// The camera-scan collecting game, scene "QuavilorGame", played through the start's commands.
public class ScanTests
{
	const string ODDS = "{\"collectables\":[{\"name\":\"quavilor_tianji\",\"percentage\":100}],\"collectables_adv\":[{\"name\":\"nobody\",\"percentage\":1}],\"cur_count\":0}";

	// Boots with a fresh copy of the example settings (and these odds) and opens the scan game.
	static void Start()
	{
		TestHost.Boot(s => s["data"] = ODDS);
		Run("load QuavilorGame");
		Run("frames 1");
	}

	static bool Shown(string path)
	{
		return UnityEngine.GameObject.Find("QuavilorGame/" + path) != null;
	}

	[Fact]
	public void SteadyPatternCollectsThePickedFigure()
	{
		Start();
		Run("picture pattern");
		Run("frames 80");
		Assert.Contains("KeepStableUI\n      Progress \"正在识别：18%\"", Run("tree"));
		Assert.False(Shown("ScanTarget"));
		Run("frames 100");
		Assert.True(Shown("ScanTarget/quavilor_tianji"));
		Assert.False(Shown("Canvas/FinishUI"));
		Run("frames 95");
		Assert.Contains("Caught \"成功获得《天下》手游天机AR玩偶一个\"", Run("tree"));
		Assert.Equal("{\"action\":\"collectable\",\"activity\":\"QuavilorActivity\",\"success\":true,\"targets\":[{\"name\":\"quavilor_tianji\",\"num\":1}]}", GlobalData.result);
		// The URL button hands the result to the host app and goes back to the entry scene.
		Run("touch QuavilorGame/Canvas/URLButton");
		Run("frames 1");
		Assert.Equal(GlobalData.result, org.cocos2dx.lua.AppActivity.Result);
		Assert.Equal("EntryScene", Run("scene"));
	}

	[Fact]
	public void UnsteadyPicturesKeepScanning()
	{
		Start();
		Run("picture flat 128");
		Run("frames 200");
		Assert.True(Shown("Canvas/ScanUI"));
		// The scan line sweeps while scanning.
		float y = UnityEngine.GameObject.Find("QuavilorGame/Canvas/ScanUI/ScanLine").transform.localPosition.y;
		Run("frames 10");
		Assert.NotEqual(y, UnityEngine.GameObject.Find("QuavilorGame/Canvas/ScanUI/ScanLine").transform.localPosition.y);
		Run("picture noise 1");
		Run("frames 200");
		Assert.True(Shown("Canvas/ScanUI"));
		Run("picture pattern");
		Run("frames 100");
		Assert.True(Shown("Canvas/KeepStableUI"));
		// The camera moves by 8 pixels: back to scanning, which takes its full time again.
		Run("picture pattern 8");
		Run("frames 2");
		Assert.True(Shown("Canvas/ScanUI"));
		Run("frames 50");
		Assert.False(Shown("Canvas/KeepStableUI"));
	}

	[Fact]
	public void RestartPicksByTheOddsAndAdvancedOddsAfterTen()
	{
		Start();
		Run("picture pattern");
		Run("frames 400");
		Assert.Equal("", Run("touch QuavilorGame/Canvas/RestartButton"));
		Assert.True(Shown("Canvas/ScanUI"));
		for (int i = 0; i < 9; i++)
		{
			Run("call QuavilorGame QuavilorGameController RestartGame");
		}
		Run("frames 400");
		Assert.Contains("\"targets\":[{\"name\":\"quavilor_tianji\",\"num\":2}]", GlobalData.result);
		// The 12th pick uses the advanced odds, whose name matches no figure: the first one is taken.
		Run("call QuavilorGame QuavilorGameController RestartGame");
		Run("frames 400");
		Assert.Contains("[{\"name\":\"quavilor_tianji\",\"num\":2},{\"name\":\"quavilor_bingxin\",\"num\":1}]", GlobalData.result);
		Assert.Contains("冰心", Run("tree"));
	}

	[Fact]
	public void FiguresAnimateOnKeysAndTouch()
	{
		Start();
		Run("touch QuavilorGame/Canvas/ScanUI/Guide");
		Assert.Equal("skill", State("QuavilorGame/Canvas/ScanUI/Guide"));
		Run("picture pattern");
		Run("frames 400");
		// A touch also puts off the figure's next special animation (5 to 10 s), so the key's is the one seen.
		Run("touch QuavilorGame/ScanTarget/quavilor_tianji");
		Assert.Equal("skill", State("QuavilorGame/ScanTarget/quavilor_tianji"));
		Run("key 1");
		Run("frames 1");
		Assert.Equal("idle", State("QuavilorGame/ScanTarget/quavilor_tianji"));
	}

	static string State(string path)
	{
		return UnityEngine.GameObject.Find(path).GetComponent<UnityEngine.Animator>().m_State;
	}
}
