/*
 * Plays the ZombieDefence scene through start commands and direct access to the controller c,
 * checking status changes, the clock, firing, spawning, recruits and payment, pausing, and photos
 * and videos taken in the game. Boot seeds gold and a zero best score, stays offline unless asked,
 * loads the scene and caches the controller; Play needs that controller and moves it from the
 * start screen through scanning to playing. Clock checks rely on 30 frames making one second, so
 * 30 frames read 00:00:01.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZombieDefence;
using Status = ZombieDefence.ZombieDefenceGameController.GameStatus;
using static TestHost;

public class ZombieDefenceTests
{
	/// <summary>
	/// Set by each Boot to that scene's controller; tests read its fields and child roots directly.
	/// </summary>
	ZombieDefenceGameController c;

	// A fresh settings copy (offline unless a server is wanted, a stored best score of 0), the scene loaded and shown.
	void Boot(bool online = false)
	{
		TestHost.Boot(s =>
		{
			s["network"] = online;
			if (online)
			{
				s["configuration"]["server"] = TestHost.Server();
			}
			s["gold"] = 100;
			s["custom2"] = "{\"custom2\":{\"campaign\":{\"zombie_rank_total\":{\"value\":0}}}}";
		});
		// Two frames let the scene start before the controller is looked up.
		Run("load ZombieDefence", "frames 2");
		c = GameObject.Find("ZombieDefenceGameController").GetComponent<ZombieDefenceGameController>();
	}

	// Start, then the camera finds the AR target: the game plays.
	void Play()
	{
		Run("touch Canvas/StartScreen/Start", "frames 1");
		Assert.Equal(Status.SCANING, c.status);
		Assert.True(GameObject.Find("Canvas/ScanUI").activeSelf);
		// Activating SceneRoot is how the AR target is found here; the status turns to PLAYING on
		// the next frame.
		GameObject.Find("ImageTarget").transform.Find("SceneRoot").gameObject.SetActive(true);
		Run("frames 1");
		Assert.Equal(Status.PLAYING, c.status);
	}

	[Fact]
	public void StartScanPlayCountsTime()
	{
		Boot();
		Assert.NotNull(GameObject.Find("Canvas/StartScreen"));
		Play();
		// The key root sits two levels under the current scene, and the game camera shares the
		// scene's x.
		Assert.Same(c.GetCurrentScene(), c.GetKeyRoot().parent.parent);
		Assert.Equal(c.GetCurrentScene().position.x, GameObject.Find("CameraRoot/GameCamera").transform.position.x);
		Run("frames 30");
		Assert.Equal("00:00:01", Text("Canvas/GameUI/TopBar/Time"));
		Run("frames 90");
		Assert.Equal(1, c.GetCharacterRoot().childCount);
		// The target is lost: scanning again, then found again.
		c.m_SceneRoot.gameObject.SetActive(false);
		Run("frames 1");
		Assert.Equal(Status.SCANING, c.status);
		c.m_SceneRoot.gameObject.SetActive(true);
		// 156 frames in all since play began read as 00:00:05.
		Run("frames 35");
		Assert.Equal("00:00:05", Text("Canvas/GameUI/TopBar/Time"));
	}

	[Fact]
	public void FiringKillsZombiesAndABoxChangesTheWeapon()
	{
		Boot();
		Play();
		// Holding fire for 150 frames kills the first zombie; the starting weapon shows unlimited
		// ammo.
		Run("hold Canvas/GameUI/FireButton 150");
		Assert.Equal("∞", Text("Canvas/GameUI/TopBar/Ammo"));
		Assert.Equal(0, c.GetCharacterRoot().childCount);
		// A later kill (weapon drops every 5 s) leaves a box; the next shot through it takes the weapon.
		for (int i = 0; i < 600 && c.m_WeaponAI.m_CurrentWeaponInstance.m_Ammo == 0; i++)
		{
			// Fires a frame at a time, up to 600 times, until the current weapon has ammo, meaning
			// a box was taken.
			Run("hold Canvas/GameUI/FireButton 1");
		}
		Run("hold Canvas/GameUI/FireButton 10");
		Assert.Equal(0, c.GetAmmoBoxRoot().childCount);
		// After ten more frames of fire the box is gone and the shown count is below m_Ammo, so
		// shots spend the new weapon's ammo.
		Assert.True(int.Parse(Text("Canvas/GameUI/TopBar/Ammo")) < c.m_WeaponAI.m_CurrentWeaponInstance.m_Ammo);
		Assert.DoesNotContain("Rifle", c.m_WeaponAI.m_CurrentWeaponInstance.name);
	}

	[Fact]
	public void AZombieAtTheLoseZoneEndsTheGame()
	{
		Boot();
		Play();
		// With no firing, 560 frames let a zombie reach the lose zone; the characters are cleared
		// and RankResult lands between 16 and 18.
		Run("frames 560");
		Assert.Equal(Status.OVER_SCREEN, c.status);
		Assert.True(GameObject.Find("Canvas/GameOverUI").activeSelf);
		Assert.Equal(0, c.GetCharacterRoot().childCount);
		Assert.InRange(GameObject.Find("Canvas/GameOverUI").GetComponent<RankData>().RankResult, 16, 18);
		// Restart plays again with the clock back at zero.
		Run("touch Canvas/GameOverUI/Restart", "frames 1");
		Assert.Equal(Status.PLAYING, c.status);
		Assert.Equal("00:00:00", Text("Canvas/GameUI/TopBar/Time"));
	}

	[Fact]
	public void BigRecruitSpendsGoldOrOpensThePayPanel()
	{
		Boot();
		Play();
		// The recruit spends the seeded 100 gold, the price then reads 200, and the zombie dies.
		Run("frames 100", "touch Canvas/GameUI/BigRecruit", "frames 20");
		Assert.Equal("0", Text("Canvas/GameUI/TopBar/Gold"));
		Assert.StartsWith("200", Text("Canvas/GameUI/BigRecruit/Price"));
		Assert.True(c.GetCharacterRoot().GetComponentInChildren<ZombieAI>().dead);
		// Without gold the recruit opens the pay panel and stops time; the pay path fails and
		// Close sets the time scale back to 1.
		Run("frames 70", "touch Canvas/GameUI/BigRecruit");
		Assert.Equal(0f, Time.timeScale);
		Run("touch Canvas/PayUI/BackGroundOne/ToPay", "touch Canvas/PayUI/BackGroundTwo/Zhifubao", "frames 1");
		Assert.True(GameObject.Find("Canvas/PayUI/PayFailed").activeSelf);
		Run("touch Canvas/PayUI/Close");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void PauseStopsTimeResumeScansAgainAndRestartSetsTimeGoing()
	{
		Boot();
		Play();
		// 45 frames are 1.5 s; the 30 paused frames add nothing, so both clocks read 00:00:01.
		Run("frames 45", "touch Canvas/GameUI/TopBar/Pause", "frames 30");
		Assert.Equal("生存时间：00:00:01", Text("Canvas/PauseUI/SurvivalTime"));
		Assert.Equal("00:00:01", c.m_TextGameCountDown.text);
		Run("touch Canvas/PauseUI/Resume", "frames 1");
		Assert.Equal(Status.PLAYING, c.status);
		// Restart from the pause panel resets the clock: 45 frames later it reads one second at
		// normal time scale.
		Run("frames 30", "touch Canvas/GameUI/TopBar/Pause", "touch Canvas/PauseUI/Restart", "frames 45");
		Assert.Equal(Status.PLAYING, c.status);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("00:00:01", Text("Canvas/GameUI/TopBar/Time"));
	}

	// A photo taken in the game pauses it; the preview, closed by Back, Save (upload) or Share, goes back to playing.
	[Fact]
	public void PhotoInTheGameReturnsToTheGame()
	{
		// Online, so Save can upload; Until runs frames in real time while the server answers.
		Boot(true);
		Play();
		foreach (string end in new[] { "Back", "Save", "Share" })
		{
			Run("touch Canvas/GameUI/TopBar/Photo", "frames 3");
			Assert.Equal(Status.PAUSING, c.status);
			Assert.Equal(0f, Time.timeScale);
			Run("touch Global/UiSystem/PhotoPreview/" + end);
			Assert.True(TestHost.Until(() => c.status == Status.PLAYING));
			Assert.Equal(1f, Time.timeScale);
		}
		// 31 frames after the last return read one second, so the clock did not run on during the
		// previews.
		Run("frames 31");
		Assert.Equal("00:00:01", Text("Canvas/GameUI/TopBar/Time"));
	}

	// Recording stops by the Stop button or at the time limit; the video preview's Back or Share goes back to playing.
	[Fact]
	public void VideoInTheGameStopsAtItsLimitAndThePreviewReturnsToTheGame()
	{
		Boot();
		Play();
		// The first recording stops by the button after 20 frames and Share returns to playing.
		Run("touch Canvas/GameUI/TopBar/Video", "frames 20", "touch Canvas/GameUI/RecordVideoUI/Stop", "frames 40", "touch Global/UiSystem/VideoPreview/Share", "frames 15");
		Assert.Equal(Status.PLAYING, c.status);
		Run("touch Canvas/GameUI/TopBar/Video", "frames 30");
		// The top bar hides while recording; 30 frames read 00:01 on the record timer.
		Assert.Null(GameObject.Find("Canvas/GameUI/TopBar"));
		Assert.Equal("00:01", Text("Canvas/GameUI/RecordVideoUI/Time"));
		// The time limit falls within the 310 frames recorded: the game pauses and the record UI
		// goes.
		Run("frames 280");
		Assert.Equal(Status.PAUSING, c.status);
		Assert.Equal(0f, Time.timeScale);
		Assert.Null(GameObject.Find("Canvas/GameUI/RecordVideoUI"));
		Run("frames 40");
		Assert.NotNull(GameObject.Find("Global/UiSystem/VideoPreview/Thumb").GetComponent<Image>().sprite);
		Run("touch Global/UiSystem/VideoPreview/Back", "frames 12");
		Assert.Equal(Status.PLAYING, c.status);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("00:00:10", Text("Canvas/GameUI/TopBar/Time"));
	}

	[Fact]
	public void LevelStringsSwitchTheSpawnSettings()
	{
		Boot();
		// Two level strings replace the spawn settings before play; all zombies seen after 80
		// frames are Brutes 7 to 8 units behind the scene's x, and after 140 frames six characters
		// exist.
		c.m_ZombieParamStr = new[] { "0-1-1-5-1-1-5", "3-ALL-0.2-6-ALL-1-5" };
		Play();
		Run("frames 80");
		foreach (ZombieAI z in c.GetCharacterRoot().GetComponentsInChildren<ZombieAI>())
		{
			Assert.StartsWith("Brute", z.name);
			Assert.InRange(z.transform.position.x - c.GetCurrentScene().position.x, -8, -7);
		}
		Run("frames 60");
		Assert.Equal(6, c.GetCharacterRoot().childCount);
	}

	// Home, then a new round with fewer spawn points: the levels are read again for them, and the clock starts at zero.
	[Fact]
	public void ANewRoundFromHomeReadsTheLevelsForItsSpawnPointsAndCountsFromZero()
	{
		Boot();
		c.m_ZombieParamStr = new[] { "0-ALL-0.2-12-ALL-1-5" };
		List<GameObject> added = new List<GameObject>();
		foreach (Transform map in c.m_Scenes)
		{
			for (int k = 3; k < 6; k++)
			{
				// Three extra spawn points per map at x -4, 0 and 4 (k*4-16 for k 3 to 5), z 30.
				GameObject point = new GameObject("Point" + k);
				point.transform.SetParent(map.Find("Terrain/" + c.m_SpawnPointRootName), false);
				point.transform.localPosition = new Vector3(k * 4 - 16, 0, 30);
				added.Add(point);
			}
		}
		Play();
		// The clock is set to 100 before going Home, so counting from zero afterwards shows a
		// reset.
		Run("frames 10", "set ZombieDefenceGameController ZombieDefenceGameController m_TimeCounter 100", "touch Canvas/GameUI/TopBar/Pause", "touch Canvas/PauseUI/Home");
		// Removing the points before the next round means the levels must be read again for fewer
		// points; an exception would show in the log.
		added.ForEach(Object.Destroy);
		c.m_SceneRoot.gameObject.SetActive(false);
		Run("frames 1");
		string log = Logged(() =>
		{
			Play();
			Run("frames 95");
		});
		Assert.DoesNotContain("[Exception]", log);
		Assert.Equal(12, c.GetCharacterRoot().childCount);
		// 95 frames read 00:00:03, counted from zero.
		Assert.Equal("00:00:03", Text("Canvas/GameUI/TopBar/Time"));
	}

	[Fact]
	public void TalkBubbleFollowsALivingZombieAndTheGuideHides()
	{
		Boot();
		// A frequency of 0.1 makes the bubble appear soon after a zombie spawns.
		Run("set Canvas/GameUI/TalkBubble ZombieTalkUI m_Frequency 0.1");
		Play();
		Run("frames 100");
		ZombieAI z = c.GetCharacterRoot().GetComponentInChildren<ZombieAI>();
		Assert.NotNull(GameObject.Find("Canvas/GameUI/TalkBubble/Bubble"));
		Vector3 p = GameObject.Find("CameraRoot/GameCamera").GetComponent<Camera>().WorldToScreenPoint(z.transform.position);
		// The bubble is placed at the zombie's screen point with z set to 0.
		Assert.Equal(new Vector3(p.x, p.y, 0), GameObject.Find("Canvas/GameUI/TalkBubble").transform.position);
		// Fires a frame at a time, up to 60, until that zombie dies; the bubble then goes.
		for (int i = 0; i < 60 && !z.dead; i++)
		{
			Run("hold Canvas/GameUI/FireButton 1");
		}
		Assert.True(z.dead);
		Assert.Null(GameObject.Find("Canvas/GameUI/TalkBubble/Bubble"));
		Assert.NotNull(GameObject.Find("Canvas/GameUI/Guide/GuideText"));
		// The guide text hides within 30 frames, along with the terrain guide.
		Run("frames 30");
		Assert.Null(GameObject.Find("Canvas/GameUI/Guide/GuideText"));
		Assert.False(c.GetCurrentScene().Find("Terrain/Guide").gameObject.activeSelf);
	}
}
