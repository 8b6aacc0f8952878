/*
 * Runs the start's commands through TestHost to check the entry scene, scene switching, quitting,
 * and the AR camera's photo and video flow, with a game server started for most tests. Boot starts
 * a new server, writes its address into a fresh settings copy and only then applies the test's
 * edit, so an edit can still replace the server or the session. Objects asks that server directly
 * with a session cookie, so uploads are confirmed apart from the game's own requests. The class's
 * own Until turns a TestHost.Until timeout into a failed assertion.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using org.cocos2dx.lua;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestHost;

// The start's jobs: boot, back to the host, scene loads, quit, and the AR camera's photo and video.
public class StartTests
{
	/// <summary>
	/// Path prefixes for the photograph panel, the photo preview and the video preview; tests
	/// append child names such as TakePhoto or Save.
	/// </summary>
	const string P = "Global/UiSystem/Photograph/", V = "Global/UiSystem/PhotoPreview/", W = "Global/UiSystem/VideoPreview/";
	/// <summary>
	/// Address of the server started by the latest Boot; Objects reads it, so it must follow a
	/// Boot.
	/// </summary>
	string m_Server;

	string Boot(Action<JsonNode> edit = null)
	{
		m_Server = TestHost.Server();
		// Returns the folder of the settings copy, from which tests build the run/data path; the
		// edit runs after the server line, which is how PhotoSaveFailsOfflineOrSignedOut points
		// the game at a closed port.
		return Path.GetDirectoryName(TestHost.Boot(s =>
		{
			s["configuration"]["server"] = m_Server;
			edit?.Invoke(s);
		}));
	}

	static void Until(Func<bool> done)
	{
		// TestHost.Until gives up after about five seconds and returns false; asserting here makes
		// that a failure.
		Assert.True(TestHost.Until(done));
	}

	string Objects()
	{
		// Lists up to 100 objects of user 53, sending the session-1 cookie.
		HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Get, m_Server + "api/users/53/objects?limit=100");
		req.Headers.Add("Cookie", "sessionid=session-1");
		// Send is synchronous and Result blocks until the body is read, so the list comes back
		// with no frames run in between.
		return new HttpClient().Send(req).Content.ReadAsStringAsync().Result;
	}

	[Fact]
	public void StartMakesCacheFoldersAndBackHandsResultToHost()
	{
		// CachePath must end with a slash, since the tests join folder names straight onto it.
		string data = Path.Combine(Boot(), "run", "data") + "/";
		Assert.Equal(data, Console.MainConsole.CachePath);
		Assert.True(Directory.Exists(data + "ARcamPhoto") && Directory.Exists(data + "ARcamVideo"));
		// Distinct results for the two Back buttons show each touch hands over the value current
		// at that moment.
		GlobalData.result = "{\"n\":1}";
		Run("touch EntryUI/Back", "frames 1");
		Assert.Equal("{\"n\":1}", AppActivity.Result);
		Assert.Equal("EntryScene", Run("scene"));
		Run("load ARCamera", "frames 1");
		Assert.Equal("ARCamera", Run("scene"));
		GlobalData.result = "{\"n\":2}";
		Run("touch ARCameraUI/Back", "frames 1");
		Assert.Equal("{\"n\":2}", AppActivity.Result);
		Assert.Equal("EntryScene", Run("scene"));
	}

	[Fact]
	public void TypedSceneLoadsEmptyDoesNothingUnknownShowsTipAndQuitEndsPlayer()
	{
		Boot();
		// The Enter button is activated and touched with an empty input first: nothing loads and
		// no tip shows.
		Run("call EntryUI/Enter GameObject SetActive true", "touch EntryUI/Enter", "frames 1");
		Assert.Equal("EntryScene", Run("scene"));
		Assert.False(Active("EntryUI/FailedTip"));
		Run("type EntryUI/SceneInput Nowhere", "touch EntryUI/Enter", "frames 1");
		Assert.True(Active("EntryUI/FailedTip"));
		Assert.Equal("EntryScene", Run("scene"));
		Run("type EntryUI/SceneInput ZombieDefence", "touch EntryUI/Enter", "frames 1");
		Assert.Equal("ZombieDefence", Run("scene"));
		// The quit is seen through Player.Quit.
		Run("call ZombieDefenceGameController ZombieDefenceGameController ApplicationQuit");
		Assert.True(Player.Quit);
	}

	[Fact]
	public void PhotoIsCapturedCheckedSavedAndShared()
	{
		Boot();
		// A picture is given to the camera before the shot, and two frames run before the file and
		// preview are checked.
		Run("load ARCamera", "frames 1", "picture pattern", "touch " + P + "TakePhoto", "frames 2");
		string photo = Directory.GetFiles(Console.MainConsole.CachePath + "LocalPhoto").Single();
		// The file must start with the JPEG start-of-image marker 0xFF 0xD8.
		Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(photo).Take(2));
		Assert.Single(AppActivity.Album);
		Assert.NotNull(GameObject.Find(V + "Photo").GetComponent<Image>().sprite);
		// Active relies on GameObject.Find, which finds only active objects, so false means the
		// button is hidden while the preview shows.
		Assert.False(Active(P + "TakePhoto"));

		// A caption containing badword is refused with a popup naming it; the popup needs 12
		// frames after Close to be gone.
		Run("type " + V + "Caption a badword", "touch " + V + "Save", "frames 1");
		Assert.Contains("badword", Text("Global/UiSystem/PopupYesMessage(Clone)/Message"));
		Run("touch Global/UiSystem/PopupYesMessage(Clone)/Close", "frames 12");
		Assert.False(Active("Global/UiSystem/PopupYesMessage(Clone)"));

		Run("type " + V + "Caption my photo", "touch " + V + "Save");
		// The panel comes back only after the server answers, so frames run in real time until
		// then; the local photo is deleted after a successful upload.
		Until(() => Active(P + "TakePhoto"));
		Assert.Contains("\"name\":\"my photo\"", Objects());
		Assert.False(File.Exists(photo));

		Run("touch " + P + "TakePhoto", "frames 2", "touch " + V + "Share");
		Until(() => Active(P + "TakePhoto"));
		// With no caption the share carries the default title after the bar.
		Assert.EndsWith("|AR camera", AppActivity.Shares.Single());
	}

	[Fact]
	public void CancelledShareKeepsThePreviewOpen()
	{
		// A shareResult of 0 makes the host answer the share as cancelled; no host event beyond
		// the first is recorded and the preview stays open until Back.
		Boot(s => s["shareResult"] = "0");
		Run("load ARCamera", "frames 1", "touch " + P + "TakePhoto", "frames 2", "touch " + V + "Share", "frames 15");
		Assert.Single(AppActivity.Shares);
		Assert.True(Active(V + "Photo"));
		Assert.Empty(AppActivity.Events.Skip(1));
		Run("touch " + V + "Back", "frames 10");
		Assert.True(Active(P + "TakePhoto"));
	}

	// Unlocked, the objects keep their start offset in front of the AR camera wherever it goes; locked, they stay put.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void UnlockingPutsTheObjectsBackInFrontOfTheCamera(bool lockAtStart)
	{
		// Unlocked, the root follows the camera at an offset of (0,0,2): camera at (5,0,0) gives
		// (5,0,2), and locking then leaves it there when the camera moves to (0,0,7). Locked from
		// the start, the root stays at (0,0,2). The final touch unlocks: (0,0,7) plus (0,0,2)
		// gives (0,0,9).
		Boot(s => s["configuration"]["lockAtStart"] = lockAtStart);
		Run("load ARCamera", "frames 1", "set ARCamera Transform position 5,0,0", "frames 1");
		if (!lockAtStart)
		{
			Assert.Equal("= (5.00, 0.00, 2.00)", Run("get ObjectRoot Transform position"));
			Run("touch " + P + "HideOnRecord/LockUnlock", "frames 1");
		}
		Run("set ARCamera Transform position 0,0,7", "frames 1");
		Assert.Equal("= (" + (lockAtStart ? "0.00, 0.00, 2.00" : "5.00, 0.00, 2.00") + ")", Run("get ObjectRoot Transform position"));
		Run("touch " + P + "HideOnRecord/LockUnlock", "frames 1");
		Assert.Equal("= (0.00, 0.00, 9.00)", Run("get ObjectRoot Transform position"));
	}

	[Fact]
	public void PhotoSaveFailsOfflineOrSignedOut()
	{
		// Port 1 on loopback refuses the connection: the upload fails with a toast, the preview
		// stays interactable for another try, and the toast is gone within 70 frames.
		Boot(s => s["configuration"]["server"] = "http://127.0.0.1:1/");
		Run("load ARCamera", "frames 1", "touch " + P + "TakePhoto", "frames 2", "touch " + V + "Save");
		Until(() => Active("Global/UiSystem/Toast(Clone)"));
		Assert.Equal(Localization.L_UPLOAD_FAILED, Text("Global/UiSystem/Toast(Clone)/Text"));
		Assert.True(GameObject.Find("Global/UiSystem/PhotoPreview").GetComponent<CanvasGroup>().interactable);
		Run("frames 70");
		Assert.False(Active("Global/UiSystem/Toast(Clone)"));

		// With an empty session, Share stops at a not-signed-in toast before anything reaches the
		// host.
		Boot(s => s["configuration"]["sessionid"] = "");
		Run("load ARCamera", "frames 1", "touch " + P + "TakePhoto", "frames 2", "touch " + V + "Share", "frames 1");
		Assert.Equal(Localization.L_NOTLOGIN, Text("Global/UiSystem/Toast(Clone)/Text"));
		Assert.Empty(AppActivity.Shares);
	}

	[Fact]
	public void VideoIsRecordedPreviewedSavedOrCancelled()
	{
		Boot();
		Run("load ARCamera", "frames 1", "picture pattern", "touch " + P + "HideOnRecord/VideoMode", "touch " + P + "TakeVideo");
		// While recording, PhotoMode answers as not interactable; 31 frames read as 01.0 on the
		// record timer.
		Assert.StartsWith("not interactable", Run("touch " + P + "HideOnRecord/PhotoMode"));
		Run("frames 31");
		Assert.Equal("01.0", Text(P + "ShowOnRecord/RecordText"));
		Run("touch " + P + "StopVideo", "frames 40");
		Assert.NotNull(GameObject.Find(W + "Thumb").GetComponent<Image>().sprite);
		Assert.EndsWith(".mp4", AppActivity.Album.Single());
		Run("touch " + W + "Play");
		Assert.Single(Handheld.playedMovies);
		Run("type " + W + "Caption my clip", "touch " + W + "Save");
		Until(() => Active(P + "TakeVideo"));
		// The saved video is listed among the user's objects.
		Assert.Contains("\"prototype\":89", Objects());

		// Each video is shared under its own caption, else the host's default title.
		Run("touch " + P + "TakeVideo", "frames 5", "touch " + P + "StopVideo", "frames 40", "type " + W + "Caption party time", "touch " + W + "Share", "frames 15");
		Run("touch " + P + "TakeVideo", "frames 5", "touch " + P + "StopVideo", "frames 40", "touch " + W + "Share", "frames 15");
		Assert.Equal(new[] { "party time", "AR camera" }, AppActivity.Shares.Select(x => x.Split('|')[1]));
		// Back discards the clip, leaving LocalVideo empty; CancelVideo during recording ends with
		// no preview thumbnail.
		Run("touch " + P + "TakeVideo", "frames 5", "touch " + P + "StopVideo", "frames 40", "touch " + W + "Back", "frames 10");
		Assert.Empty(Directory.GetFiles(Console.MainConsole.CachePath + "LocalVideo"));
		Run("touch " + P + "TakeVideo", "frames 5", "touch " + P + "ShowOnRecord/CancelVideo", "frames 40");
		Assert.False(Active(W + "Thumb"));
		Assert.True(Active(P + "TakeVideo"));
	}

	[Fact]
	public void EntrySceneLoadsReadableDatasetsOnceSetsTheScreenAndRestoresItOnLeaving()
	{
		// Boots without Boot or a server, writing two dataset files first: a readable one for
		// ZombieDefence and unreadable text for ARCamera. Each must be logged exactly once, and
		// only the readable one activated.
		string settings = TestHost.Settings();
		string data = Path.Combine(Path.GetDirectoryName(settings), "run", "data") + "/";
		Directory.CreateDirectory(data);
		File.WriteAllText(data + "ZombieDefence.xml", "<dataset/>");
		File.WriteAllText(data + "ARCamera.xml", "not a data set");
		string log = Logged(() =>
		{
			Host.Boot(settings);
			Run("frames 5");
		});
		Assert.Single(Regex.Matches(log, "Dataset loaded: ZombieDefence"));
		Assert.Single(Regex.Matches(log, "Dataset failed to load: ARCamera"));
		Assert.Contains("data set active: " + data + "ZombieDefence.xml", log);
		Assert.DoesNotContain("Dataset loaded: ARCamera", log);
		// The entry scene sets auto rotation, gravity, a camera projection with m11 of -1 and the
		// logo's render queues; loading ARCamera restores Portrait with landscape-left allowed.
		Assert.Equal("= AutoRotation", Run("get Screen orientation"));
		Assert.Equal("= False\n= True", Run("get Screen autorotateToLandscapeLeft", "get Screen autorotateToPortraitUpsideDown"));
		Assert.Equal("= (0.00, -4.90, 0.00)", Run("get Physics gravity"));
		Assert.Equal("= -1", Run("get EntryCamera Camera projectionMatrix.m11"));
		Assert.Equal("= 2001\n= 2002", Run("get Stage/Logo Renderer sharedMaterial.renderQueue", "get Stage/LogoShadow Projector material.renderQueue"));
		Run("load ARCamera", "frames 1");
		Assert.Equal("= Portrait\n= True", Run("get Screen orientation", "get Screen autorotateToLandscapeLeft"));
	}

	[Fact]
	public void EntrySceneAnimatesTheLogoAndReportsEffectsAndCubeHits()
	{
		Boot();
		const string L = "Stage/Logo Transform ";
		string log = Logged(() => Run("frames 40"));
		// After 40 frames the logo rests at (0,1,0), turned 90 degrees about y, at unit scale.
		Assert.Equal("= (0.00, 1.00, 0.00)\n= (-0.00, 90.00, 0.00)\n= (1.00, 1.00, 1.00)", Run("get " + L + "position", "get " + L + "rotation.eulerAngles", "get " + L + "localScale"));
		// Re-enabling restarts the move: 16 frames in it is at (0,0.5,0), and with m_Time 0 it
		// finishes in one frame.
		Run("call Stage/Logo GameObject SetActive false", "call Stage/Logo GameObject SetActive true", "frames 16");
		Assert.Equal("= (0.00, 0.50, 0.00)", Run("get " + L + "position"));
		Run("set Stage/Logo MoveFromTo m_Time 0", "frames 1");
		Assert.Equal("= (0.00, 1.00, 0.00)", Run("get " + L + "position"));
		Run("call Stage/Effect/Emitter/Sparks GameObject SetActive false", "call Stage/Effect/Emitter/Sparks GameObject SetActive true");
		// Re-enabling the sparks counts two collisions on the effect.
		Assert.Equal("= 2", Run("get Stage/Effect EffectSettings Collisions"));
		log += Logged(() => Run("set Stage/WebViewCube Transform position 0,3,0", "frames 40"));
		// Raising the cube to y 3 yields two hit reports; only the first is marked first, and its
		// time is the smaller.
		Match[] hits = Regex.Matches(log, @"hit after ([\d.]+) s( \(first\))?").ToArray();
		Assert.Equal(2, hits.Length);
		Assert.True(hits[0].Groups[2].Success);
		Assert.False(hits[1].Groups[2].Success);
		Assert.True(float.Parse(hits[0].Groups[1].Value) < float.Parse(hits[1].Groups[1].Value));
	}
}
