// Host app jobs through the project's bridge: payment answers, image pick, clarity kept by the host, video share.
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using org.cocos2dx.lua;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestHost;

public class HostTests
{
	const string P = "Global/UiSystem/Photograph/", W = "Global/UiSystem/VideoPreview/";

	/// <summary>
	/// Reads the settings file the host writes, so saved values such as gold can be checked after
	/// each step.
	/// </summary>
	static JsonNode Saved(string path)
	{
		return JsonNode.Parse(File.ReadAllText(path));
	}

	[Fact]
	public void PaymentIsAnsweredUnpaidUnlessTheTestPays()
	{
		string s = TestHost.Settings();
		Host.Boot(s);
		Run("load ZombieDefence", "frames 1", "touch Canvas/StartScreen/BuyGold", "touch Canvas/UIPay/BackGroundOne/ToPay", "touch Canvas/UIPay/BackGroundTwo/WeChat");
		// The payment answer arrives only on the next frame: the fail panel is still hidden right
		// after the touches and shown after one more frame.
		Assert.False(Active("Canvas/UIPay/PayFailed"));
		Run("frames 1");
		Assert.True(Active("Canvas/UIPay/PayFailed"));
		Assert.Equal("1|1 unpaid", AppActivity.Payments.Single());

		AppActivity.Paid = true;
		Run("touch Canvas/UIPay/Close", "touch Canvas/StartScreen/BuyGold", "touch Canvas/UIPay/BackGroundOne/ToPay", "touch Canvas/UIPay/BackGroundTwo/Zhifubao", "frames 1");
		Assert.True(Active("Canvas/UIPay/PaySuccess"));
		Assert.Equal(100, (long)Saved(s)["gold"]);

		// With the camera's panel closed, the game's own pay panel gets the answer and the gold.
		Run("touch Canvas/UIPay/Close", "call Canvas/PayUI ZombiePayForARCamera WeChat", "frames 1");
		// Transform.Find walks the child path by name without checking whether the objects on it
		// are active.
		Assert.True(GameObject.Find("Canvas").transform.Find("PayUI/PaySuccess").gameObject.activeSelf);
		// Gold rises by 600 to 700, and this is the third payment recorded.
		Assert.Equal(700, (long)Saved(s)["gold"]);
		Assert.Equal(3, AppActivity.Payments.Count);
	}

	[Fact]
	public void PickedImageBecomesTheCameraBackground()
	{
		string s = TestHost.Settings();
		Host.Boot(s);
		// Taking one photo leaves one album entry, which the later pick returns.
		Run("load ARCamera", "frames 1", "picture pattern", "touch " + P + "TakePhoto", "frames 2", "touch Global/UiSystem/PhotoPreview/Back", "frames 12");
		Assert.False(Active("BgCameraCanvas"));

		// No image picked: the answer is empty and nothing changes.
		Run("touch " + P + "HideOnRecord/EditBg", "frames 3");
		Assert.False(Active("BgCameraCanvas"));

		// Writing pickImage into the settings and reloading them makes the host answer the next
		// pick with that photo.
		JsonNode n = Saved(s);
		n["pickImage"] = AppActivity.Album.Single();
		File.WriteAllText(s, n.ToJsonString());
		AppActivity.LoadSettings(s);
		Run("touch " + P + "HideOnRecord/EditBg");
		// The file loads on a worker thread.
		for (int i = 0; i < 300 && !Active("BgCameraCanvas"); i++)
		{
			System.Threading.Thread.Sleep(10);
			Player.Frame();
		}
		Assert.True(Active("BgCameraCanvas"));
		Texture2D tex = GameObject.Find("BgCameraCanvas/Image").GetComponent<Image>().sprite.texture;
		Assert.Equal(Screen.width, tex.width);
		// A late second answer has no pending pick to reach.
		Run("send Global OnPlatformResult " + n["pickImage"], "frames 3");
		Assert.Same(tex, GameObject.Find("BgCameraCanvas/Image").GetComponent<Image>().sprite.texture);
	}

	[Fact]
	public void ClarityIsKeptByTheHostAndVideoShareClosesThePreview()
	{
		string s = TestHost.Settings(n => n["strings"] = JsonNode.Parse("{\"20007\":\"Share\",\"20008\":\"ShareDone\",\"20046\":\"Video\"}"));
		Host.Boot(s);
		Run("load ARCamera", "frames 1", "touch " + P + "HideOnRecord/VideoMode");
		Assert.True(Active(P + "HideOnRecord/VideoSmooth"));
		Run("touch " + P + "HideOnRecord/VideoSmooth");
		// Touching the smooth button is expected to switch clarity to high and save it to the
		// settings file.
		Assert.Equal("high", (string)Saved(s)["configuration"]["video"]);

		// Booting again from the same settings shows the high button, so the clarity kept by the
		// host survives a restart.
		Host.Boot(s);
		Run("load ARCamera", "frames 1", "touch " + P + "HideOnRecord/VideoMode");
		Assert.True(Active(P + "HideOnRecord/VideoHigh"));
		Run("touch " + P + "TakeVideo", "frames 30", "touch " + P + "StopVideo", "frames 40");
		string video = GameObject.Find(W.TrimEnd('/')).GetComponent<UiVideoPreview>().VideoPath;
		Assert.Contains("clarity=high", File.ReadAllText(video));

		// Share is touched twice but only one share is expected, so the second touch must not send
		// again.
		Run("type " + W + "Caption night walk", "touch " + W + "Share", "touch " + W + "Share");
		Assert.Equal(video + "|night walk", AppActivity.Shares.Single());
		Assert.True(Active(W + "Thumb"));
		Run("frames 15");
		Assert.False(Active(W + "Thumb"));
		Assert.True(Active(P + "TakeVideo"));
		// The events carry the three localized strings from the settings table, joined by a bar.
		Assert.Contains("Share|ShareDone|Video", AppActivity.Events);
	}
}
