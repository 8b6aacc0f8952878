// Engine core jobs through the project's scripts: weapon prefabs, the guide timer and the photo capture.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZombieDefence;

public class CoreTests
{
	/// <summary>
	/// A null parent leaves the new object at the root, since SetParent returns at once when the
	/// parent is unchanged; with a parent, worldPositionStays false keeps the object's local
	/// values.
	/// </summary>
	static GameObject Go(string name, Transform parent = null)
	{
		var g = new GameObject(name);
		g.transform.SetParent(parent, false);
		return g;
	}

	static Transform Boot()
	{
		Player.Reset();
		Player.Start(Path.Combine(Path.GetTempPath(), "core-tests"));
		Transform prefabs = Go("Prefabs").transform;
		// Deactivated so the weapon and shot templates built under it stay inactive in the
		// hierarchy while their clones are used.
		prefabs.gameObject.SetActive(false);
		return prefabs;
	}

	static WeaponEventHandler Gun(string name, Transform parent, GameObject shot, int ammo)
	{
		var g = Go(name, parent).AddComponent<WeaponEventHandler>();
		g.gameObject.AddComponent<Animator>();
		// The muzzle sits one unit ahead on z; with the weapon placed at (5, 0, 0) and no
		// rotation, its world position is expected at (5, 0, 1).
		g.m_LaunchPoint = Go("Muzzle", g.transform).transform;
		g.m_LaunchPoint.localPosition = new Vector3(0, 0, 1);
		g.m_ProjectilePrefab = shot;
		g.m_CoolDown = 0.1f;
		g.m_Ammo = ammo;
		return g;
	}

	[Fact]
	public void WeaponPrefabsFireFromTheirOwnMuzzleAndRunOutOfAmmo()
	{
		Transform prefabs = Boot();
		WeaponAI ai = null;
		WeaponEventHandler rifle = null;
		Player.Build(() =>
		{
			var ctl = Go("ZombieDefenceGameController").AddComponent<ZombieDefenceGameController>();
			// Disabled so its own per-frame code does not run; the test sets its status by hand
			// instead.
			ctl.enabled = false;
			ctl.m_Status = ZombieDefenceGameController.GameStatus.PLAYING;
			var shot = Go("Shot", prefabs).AddComponent<ProjectileAI>();
			var pistol = Gun("Pistol", prefabs, shot.gameObject, 0);
			rifle = Gun("Rifle", prefabs, shot.gameObject, 2);
			ai = Go("Weapon").AddComponent<WeaponAI>();
			ai.transform.position = new Vector3(5, 0, 0);
			ai.m_AmmoText = Go("Ammo").AddComponent<Text>();
			ai.m_DefaultWeaponPrefab = pistol;
			ai.m_CurrentWeaponInstance = Object.Instantiate(pistol, ai.transform, false);
		});
		Player.Frame();
		Assert.Equal("∞", ai.m_AmmoText.text);
		WeaponEventHandler first = ai.m_CurrentWeaponInstance;
		ai.ChangeWeapon(rifle.gameObject);
		WeaponEventHandler gun = ai.m_CurrentWeaponInstance;
		// The replaced weapon is expected to survive until the frame ends and be gone after it, as
		// Unity destroys objects at the end of the frame.
		Assert.True(first);
		Player.Frame();
		Assert.False(first);
		Assert.Same(gun.transform, gun.m_LaunchPoint.parent);
		Assert.True(gun.m_LaunchPoint.position == new Vector3(5, 0, 1));
		Assert.Equal("2", ai.m_AmmoText.text);

		// Two shots in the same frame: the 0.1 s cooldown is expected to let only the first
		// through, so one projectile exists and the ammo text drops from 2 to 1.
		ai.FireWeapon();
		ai.FireWeapon();
		ProjectileAI[] shots = Object.FindObjectsOfType<ProjectileAI>();
		Assert.Single(shots);
		Player.RunFrames(3);
		Assert.True(shots[0].transform.position == new Vector3(5, 0, 4), shots[0].transform.position.ToString());
		Assert.Equal("1", ai.m_AmmoText.text);

		// After ten more frames the cooldown has passed and the last round fires; a gun at zero
		// ammo is expected to be destroyed and replaced by a fresh pistol clone showing ∞.
		Player.RunFrames(10);
		ai.FireWeapon();
		Player.Frame();
		Assert.False(gun);
		Assert.Equal(2, Object.FindObjectsOfType<ProjectileAI>().Length);
		Assert.Equal("∞", ai.m_AmmoText.text);
		Assert.Equal("Pistol(Clone)", ai.m_CurrentWeaponInstance.name);
		// The rifle template's own muzzle must stay where it was set, showing that firing moved
		// only the clone.
		Assert.True(rifle.m_LaunchPoint.localPosition == new Vector3(0, 0, 1));
	}

	[Fact]
	public void GuideHidesAfterItsTimeInGameTimeOnly()
	{
		Boot();
		GameObject guide = null;
		GameTimeScaleCtr clock = null;
		Player.Build(() =>
		{
			var ctl = Go("ZombieDefenceGameController").AddComponent<ZombieDefenceGameController>();
			ctl.enabled = false;
			guide = Go("Guide");
			var g = guide.AddComponent<GuideUICtr>();
			g.m_GameController = ctl;
			g.m_GuideUI = guide;
			g.DestroyTime = 1;
			clock = Go("Clock").AddComponent<GameTimeScaleCtr>();
		});
		Player.RunFrames(15);
		clock.GamePause();
		Player.RunFrames(60);
		Assert.True(guide.activeSelf);
		clock.GameContinue();
		Player.RunFrames(14);
		Assert.True(guide.activeSelf);
		Player.RunFrames(3);
		Assert.False(guide.activeSelf);
	}

	[Fact]
	public void PhotoIsTakenAfterRenderingWithTheUiHiddenThenTheUiComesBack()
	{
		Boot();
		ArPhotograph photo = null;
		CanvasGroup ui = null;
		GameObject mark = null;
		Player.Build(() =>
		{
			ui = Go("Ui").AddComponent<CanvasGroup>();
			ui.gameObject.tag = "UiCanvasGroup";
			mark = Go("WaterMark");
			mark.SetActive(false);
			photo = Go("Photo").AddComponent<ArPhotograph>();
			photo.waterMark = mark;
		});
		Player.Frame();
		float alphaAtRender = -1;
		bool markAtRender = false;
		Player.RenderStep += () => { alphaAtRender = ui.alpha; markAtRender = mark.activeSelf; };
		string saved = null;
		WyPhotoModifier.Instance.onPostPhoto = (tex, file) => saved = file;
		photo.doCapture();
		Assert.Equal(0, ui.alpha);
		Player.Frame();
		Assert.Equal(0, alphaAtRender);
		Assert.True(markAtRender);
		Assert.Equal(1, ui.alpha);
		Assert.False(mark.activeSelf);
		Assert.True(File.Exists(saved));
	}
}
