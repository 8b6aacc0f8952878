// Builds the scene "ZombieDefence": the game controller, two maps under the AR target's scene root, the camera with the weapon, the UI and inactive prefab templates (blank placeholders for art).
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZombieDefence;

public static class ZombieDefenceScene
{
	/// <summary>
	/// Plain objects with a Transform, not the RectTransform that Make.Obj gives. The position is
	/// local to the parent, and a null parent leaves the object at the scene root.
	/// </summary>
	static GameObject Go(string name, Transform parent, Vector3 pos = default, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = pos;
		go.SetActive(active);
		return go;
	}

	static RectTransform Ui(string name, Transform parent, bool active = true)
	{
		return (RectTransform)Make.Obj(name, parent, active).transform;
	}

	static AudioClip Clip(string name)
	{
		// One second long: 8000 samples at 8000 Hz on one channel, not streamed.
		return AudioClip.Create(name, 8000, 1, 8000, false);
	}

	static BoxCollider Box(GameObject go, Vector3 size, Vector3 center, bool trigger = false)
	{
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.size = size;
		b.center = center;
		b.isTrigger = trigger;
		return b;
	}

	static Rigidbody Body(GameObject go, RigidbodyConstraints constraints)
	{
		Rigidbody r = go.AddComponent<Rigidbody>();
		// Gravity is off for every body made here; the constraints decide what physics may move or
		// turn.
		r.useGravity = false;
		r.constraints = constraints;
		return r;
	}

	static GameObject Zombie(string name, Transform parent, int hp, float speed)
	{
		GameObject g = Go(name, parent);
		g.AddComponent<NavMeshAgent>();
		// Frozen rotation keeps the zombie upright when it is pushed. The 1 x 2 x 1 box centred at
		// y = 1 spans y = 0 to 2, from the feet up.
		Body(g, RigidbodyConstraints.FreezeRotation);
		Box(g, new Vector3(1, 2, 1), new Vector3(0, 1, 0));
		g.AddComponent<AudioSource>();
		ZombieAI z = g.AddComponent<ZombieAI>();
		z.m_HP = hp;
		z.m_Speed = speed;
		z.mAudioClip = new[] { Clip("moan") };
		z.ZombieDieClip = new[] { Clip("die") };
		z.MusicNumber = 2;
		return g;
	}

	static GameObject Shot(string name, Transform parent, int hit, float range, GameObject explosion)
	{
		GameObject g = Go(name, parent);
		Body(g, RigidbodyConstraints.None);
		// A ball of radius 0.3 on an unconstrained body.
		g.AddComponent<SphereCollider>().radius = 0.3f;
		ProjectileAI p = g.AddComponent<ProjectileAI>();
		// Bullet and Rocket differ only in hit points and explosive range, and both use the same
		// explosion template.
		p.m_HitPoint = hit;
		p.m_ExplosiveRange = range;
		p.m_DeadDistance = 100;
		p.m_ExplosivePrefab = explosion;
		return g;
	}

	static WeaponEventHandler Weapon(string name, Transform parent, GameObject shot, float coolDown, int ammo)
	{
		GameObject g = Go(name, parent);
		g.AddComponent<Animator>();
		g.AddComponent<AudioSource>();
		WeaponEventHandler w = g.AddComponent<WeaponEventHandler>();
		w.m_ProjectilePrefab = shot;
		w.m_CoolDown = coolDown;
		w.m_Ammo = ammo;
		w.m_FireAudio = Clip(name);
		// The launch point sits one unit along the weapon's local z, and the muzzle particles sit
		// on it.
		w.m_LaunchPoint = Go("LaunchPoint", g.transform, new Vector3(0, 0, 1)).transform;
		w.m_GunFire = Go("Muzzle", w.m_LaunchPoint).AddComponent<ParticleSystem>();
		return w;
	}

	static GameObject AmmoBox(string name, Transform parent, WeaponEventHandler weapon)
	{
		GameObject g = Go(name, parent);
		// A trigger box of 1.5 x 3 x 1.5 centred at y = 1, spanning y = -0.5 to 2.5; as a trigger
		// it reports contacts without blocking bodies.
		Box(g, new Vector3(1.5f, 3, 1.5f), new Vector3(0, 1, 0), true);
		// The box carries a weapon template, not an instance.
		g.AddComponent<AmmoBoxAI>().m_WeaponPrefab = weapon.gameObject;
		return g;
	}

	// One map, at x = i * the controller's scene offset; names under Terrain/ are the controller's.
	static Transform Map(int i, Transform sceneRoot, ZombieDefenceGameController c)
	{
		// Built inactive. Map1 sits at x = 100 because Build sets the scene offset to 100, so the
		// controller's offset and name fields must be set before Map is called.
		Transform map = Go("Map" + i, sceneRoot, new Vector3(i * c.m_SceneOffset, 0, 0), false).transform;
		Transform t = Go("Terrain", map).transform;
		Go("Key", Go(c.m_KeyRootName, t).transform);
		LoseZone lose = Go("LoseZone", t).AddComponent<LoseZone>();
		lose.m_GameController = c;
		lose.m_Distance = 1.5f;
		Transform spawn = Go(c.m_SpawnPointRootName, t).transform;
		// Three spawn points at z = 30, at x = -8, 0 and 8.
		Go("Point0", spawn, new Vector3(0, 0, 30));
		Go("Point1", spawn, new Vector3(-8, 0, 30));
		Go("Point2", spawn, new Vector3(8, 0, 30));
		Go(c.m_CharacterRootName, t);
		Go(c.m_AmmoBoxName, t);
		Transform props = Go(c.m_PropsRootName, t).transform;
		for (int k = 0; k < 2; k++)
		{
			// Two barrels at x = -2 and 2 (k * 4 - 2), z = 8.
			GameObject barrel = Go("Barrel" + k, props, new Vector3(k * 4 - 2, 0.5f, 8));
			// FreezeAll stops the body from moving or turning under physics.
			Body(barrel, RigidbodyConstraints.FreezeAll);
			Box(barrel, Vector3.one, Vector3.zero);
			PropAI prop = barrel.AddComponent<PropAI>();
			prop.m_HP = 10;
			prop.m_Mass = 2;
			barrel.AddComponent<RandomRotation>().m_Y = new Vector2(0, 360);
		}
		GameObject boom = Go(c.m_DynamiteExplosiveName, t, new Vector3(0, 0, 10));
		boom.AddComponent<ParticleSystem>();
		boom.AddComponent<AudioSource>().clip = Clip("boom");
		// The bundle starts inactive at height m_DynamiteBundleStartY (10 in Build), above the
		// explosion at z = 10.
		Go(c.m_DynamiteBundleName, t, new Vector3(0, c.m_DynamiteBundleStartY, 10), false);
		Go(c.m_GuideName, t, new Vector3(0, 0, 5));
		Transform trees = Go("Trees", t).transform;
		// The two trees are the RandomActive targets.
		trees.gameObject.AddComponent<RandomActive>().m_Targets = new[] { Go("Tree0", trees, new Vector3(-12, 0, 12)), Go("Tree1", trees, new Vector3(12, 0, 12)) };
		Transform rocks = Go("Rocks", t).transform;
		rocks.gameObject.AddComponent<RandomActivePercent>();
		for (int k = 0; k < 4; k++)
		{
			// Four rocks at x = -6, -2, 2 and 6, z = 24.
			Go("Rock" + k, rocks, new Vector3(k * 4 - 6, 0, 24));
		}
		return map;
	}

	// The pay pages of ZombiePayForARCamera or UIPay (same fields and methods).
	static void Pages(dynamic pay)
	{
		// pay is dynamic, so each member is bound at run time. A class lacking one of these fields
		// or methods fails only when that line runs or that button is pressed.
		Transform t = pay.transform;
		// Only the first page starts active; the payment choice, success and failure pages start
		// hidden.
		RectTransform one = Ui("BackGroundOne", t), two = Ui("BackGroundTwo", t, false), ok = Ui("PaySuccess", t, false), no = Ui("PayFailed", t, false);
		Make.Text("Text", one, "Buy 600 gold?");
		// The lambdas keep pay and call it when the button is pressed.
		Make.Button("ToPay", one, () => pay.ToPay());
		Make.Button("Close", t, () => pay.QuitPay());
		pay.m_Zhifubao = (RectTransform)Make.Button("Zhifubao", two, () => pay.Zhifubao()).transform;
		pay.m_WeChat = (RectTransform)Make.Button("WeChat", two, () => pay.WeChat()).transform;
		Make.Text("Text", ok, "Paid");
		Make.Text("Text", no, "Payment failed");
		pay.m_BackGroundOne = one;
		pay.m_BackGroundTwo = two;
		pay.m_PaySuccess = ok;
		pay.m_PayFailed = no;
	}

	public static void Build()
	{
		// The global object (kept across scenes) holds the network client and the camera UI.
		UnityScene us = GameObject.Find(GlobalSettingsAr.GLOBAL_OBJ).GetComponent<UnityScene>();
		GameObject go = Go("ZombieDefenceGameController", null);
		ZombieDefenceGameController c = go.AddComponent<ZombieDefenceGameController>();
		GameTimeScaleCtr clock = go.AddComponent<GameTimeScaleCtr>();
		// The offset between maps and the names of the objects under each map's Terrain; Map reads
		// these, so they are set first.
		c.m_SceneOffset = 100;
		c.m_MaxVideoTime = 10;
		c.m_KeyRootName = "Keys";
		c.m_SpawnPointRootName = "SpawnPoints";
		c.m_CharacterRootName = "Characters";
		c.m_PropsRootName = "Props";
		c.m_DynamiteExplosiveName = "DynamiteExplosive";
		c.m_DynamiteBundleName = "DynamiteBundle";
		c.m_AmmoBoxName = "AmmoBoxes";
		c.m_GuideName = "Guide";
		c.m_DynamiteBundleStartY = 10;
		c.m_DynamiteBundleY = 1;
		c.m_DynamiteBundleMoveSpd = 0.5f;
		c.StartPayARB = 100;
		// time-bornPoints-frequency-max-types-sound-weaponEvery
		c.m_ZombieParamStr = new[] { "0-0-3-3-0-2-5", "30-0,1,2-2-6-ALL-3-8", "90-ALL-1-12-ALL-4-10" };

		// Templates: active objects under an inactive root, so clones come out active.
		Transform prefabs = Go("Prefabs", null, default, false).transform;
		// Built first, so both shots can take it.
		GameObject explosion = Go("Explosion", prefabs);
		explosion.AddComponent<ParticleSystem>();
		GameObject bullet = Shot("Bullet", prefabs, 10, 3, explosion);
		GameObject rocket = Shot("Rocket", prefabs, 30, 6, explosion);
		// The rifle is not in an ammo box; it is the weapon the camera starts with.
		WeaponEventHandler rifle = Weapon("Rifle", prefabs, bullet, 0.5f, 0);
		// Each ammo box carries a weapon template: the machine gun has a cool-down of 0.1 and 20
		// ammo, the rocket launcher a cool-down of 1 and 5 ammo.
		c.m_WeaponPrefabs = new[] { AmmoBox("AmmoBoxMachineGun", prefabs, Weapon("MachineGun", prefabs, bullet, 0.1f, 20)), AmmoBox("AmmoBoxRocket", prefabs, Weapon("RocketLauncher", prefabs, rocket, 1, 5)) };
		c.m_ZombiePrefabs = new[] { Zombie("Walker", prefabs, 10, 2), Zombie("Brute", prefabs, 30, 1) };

		Transform target = Go("ImageTarget", null).transform;
		// SceneRoot starts inactive under ImageTarget, so both maps stay hidden until something
		// activates it.
		c.m_SceneRoot = Go("SceneRoot", target, default, false).transform;
		// Two maps, at x = 0 and x = 100.
		c.m_Scenes = new[] { Map(0, c.m_SceneRoot, c), Map(1, c.m_SceneRoot, c) };

		// The camera root sits one unit up and three back from the origin.
		c.m_CameraRoot = Go("CameraRoot", null, new Vector3(0, 1, -3)).transform;
		GameObject cam = Go("GameCamera", c.m_CameraRoot);
		Camera camera = cam.AddComponent<Camera>();
		cam.AddComponent<MultiMapCamera>();
		c.m_GameCamera = cam.transform;
		WeaponAI weapon = Go("Weapon", cam.transform).AddComponent<WeaponAI>();
		weapon.m_DefaultWeaponPrefab = rifle;
		// A clone of the rifle template; the template itself is active, so the clone is active
		// under the active Weapon object.
		weapon.m_CurrentWeaponInstance = Object.Instantiate(rifle.gameObject, weapon.transform, false).GetComponent<WeaponEventHandler>();
		c.m_WeaponAI = weapon;

		Transform ui = Make.Add<Canvas>("Canvas", null).transform;
		c.m_StartScreen = Ui("StartScreen", ui);
		Make.Text("Title", c.m_StartScreen, "Zombie Defence");
		Make.Button("Start", c.m_StartScreen, c.StartGame);
		Make.Button("Quit", c.m_StartScreen, c.ApplicationQuit);
		// The scan hint starts hidden, as do the game, pause, game over and pay panels.
		c.m_ScanUI = Ui("ScanUI", ui, false);
		Make.Text("Hint", c.m_ScanUI, "Point the camera at the map");

		c.m_GameUI = Ui("GameUI", ui, false);
		RectTransform top = Ui("TopBar", c.m_GameUI);
		c.m_TextGameCountDown = Make.Text("Time", top);
		c.m_TextReDuceARB = Make.Text("Gold", top);
		weapon.m_AmmoText = Make.Text("Ammo", top);
		Make.Button("Pause", top, c.Pause);
		// The game's photo and video buttons also drive the camera UI of the global object.
		UiPhotograph photo = us.uiSystem.uiPhotograph;
		photo.gameObject.SetActive(true);
		// The camera UI's handler is added as a second listener after the controller's, so one
		// press reaches both; the Video and Stop buttons do the same.
		Make.Button("Photo", top, c.TakePhoto).onClick.AddListener(photo.OnTakePhoto);
		Make.Button("Video", top, c.TakeVideo).onClick.AddListener(photo.OnStartVideo);
		RectTransform recruit = (RectTransform)Make.Button("BigRecruit", c.m_GameUI, c.BigRecruit).transform;
		c.m_TextPayARB = Make.Text("Price", recruit);
		c.m_FireButtonUI = Ui("FireButton", c.m_GameUI);
		// Holding the fire button fires through the RepeatButton's hold event.
		RepeatButton fire = c.m_FireButtonUI.gameObject.AddComponent<RepeatButton>();
		fire.m_OnHold = new UnityEvent();
		fire.m_OnHold.AddListener(weapon.FireWeapon);
		weapon.m_AimAnimator = Make.Add<Animator>("Aim", c.m_GameUI);
		// The top bar, the recruit button and the fire button are grouped for the controller.
		c.m_GameUISoon = new[] { top, recruit, c.m_FireButtonUI };
		c.m_RecodeVideoUI = Ui("RecordVideoUI", c.m_GameUI, false);
		c.m_TextRecordVideoTime = Make.Text("Time", c.m_RecodeVideoUI);
		c.m_TextMaxVideoTime = Make.Text("Max", c.m_RecodeVideoUI);
		Make.Button("Stop", c.m_RecodeVideoUI, c.StopRecordVideo).onClick.AddListener(photo.OnStopVideo);
		ZombieTalkUI talk = Make.Add<ZombieTalkUI>("TalkBubble", c.m_GameUI);
		talk.m_GameCamera = camera;
		talk.m_GameController = c;
		// The bubble text starts hidden.
		Make.Text("Bubble", talk.transform, "Braaains!").gameObject.SetActive(false);
		GuideUICtr guide = Make.Add<GuideUICtr>("Guide", c.m_GameUI);
		guide.m_GameController = c;
		guide.DestroyTime = 5;
		guide.m_GuideUI = Make.Text("GuideText", guide.transform, "Hold FIRE to shoot the zombies").gameObject;

		c.m_PauseUI = Ui("PauseUI", ui, false);
		c.m_TextQuitCountDown = Make.Text("SurvivalTime", c.m_PauseUI);
		Make.Button("Resume", c.m_PauseUI, c.Resume);
		// Only this Restart button also calls clock.GameContinue; the game-over Restart does not.
		Make.Button("Restart", c.m_PauseUI, c.GameRestart).onClick.AddListener(clock.GameContinue);
		Make.Button("Home", c.m_PauseUI, c.ToStartScreen);

		c.m_GameOverUI = Ui("GameOverUI", ui, false);
		c.m_TextGameOverText = Make.Text("Title", c.m_GameOverUI, "Game over");
		Make.Button("Restart", c.m_GameOverUI, c.GameRestart);
		Make.Button("Home", c.m_GameOverUI, c.ToStartScreen);
		RectTransform view = Ui("Viewport", c.m_GameOverUI);
		// The 600 x 400 viewport takes rows 60 high and 10 apart: five rows use 340, and a sixth
		// would need 410. m_MaxUserNum below is 10.
		view.sizeDelta = new Vector2(600, 400);
		GridLayoutGroup grid = Make.Add<GridLayoutGroup>("Grid", view);
		grid.cellSize = new Vector2(600, 60);
		grid.spacing = new Vector2(0, 10);
		RectTransform mine = Ui("UserScore", c.m_GameOverUI);
		Make.Text("Ranking", mine);
		Make.Text("Name", mine);
		Make.Text("TextScore", mine);
		// The row template lives under the inactive Prefabs root.
		RankDataItem item = Make.Add<RankDataItem>("RankItem", prefabs);
		item.m_RankText = Make.Text("Rank", item.transform);
		item.m_UserNameText = Make.Text("Name", item.transform);
		item.m_ScoreText = Make.Text("Score", item.transform);
		RankData rank = c.m_GameOverUI.gameObject.AddComponent<RankData>();
		rank.m_ZombieDefenceGameController = c;
		rank.m_PaihangGridUI = grid.gameObject;
		rank.m_UserScore = mine.gameObject;
		rank.m_RankDataItemTemplate = item.gameObject;
		rank.m_MaxUserNum = 10;
		// The panel's show clip ends in RankData.onUiShow (the toast of a game over played offline).
		Make.Anim(c.m_GameOverUI.gameObject, "GameOverShow", ("GameOverShow", 0.5f));
		AnimationEventListener shown = c.m_GameOverUI.gameObject.AddComponent<AnimationEventListener>();
		shown.onAnimation = new AnimationEventListener.MyEvent();
		// The string that the event passes is ignored.
		shown.onAnimation.AddListener(s => rank.onUiShow());

		c.m_PayUI = Ui("PayUI", ui, false);
		// The game's pay panel and UIPay get the same four pages and buttons.
		Pages(c.m_PayUI.gameObject.AddComponent<ZombiePayForARCamera>());
		// The AR camera's own pay panel, opened from the start screen; the host answers it by name.
		UIPay uiPay = Ui("UIPay", ui, false).gameObject.AddComponent<UIPay>();
		Pages(uiPay);
		// BuyGold on the start screen only shows the UIPay panel.
		Make.Button("BuyGold", c.m_StartScreen, () => uiPay.gameObject.SetActive(true));

		c.m_Network = us.network;
		c.m_AutoStopRecord = new UnityEvent();
		// The controller's automatic stop and cancel go to the camera UI, just as the Stop button
		// does.
		c.m_AutoStopRecord.AddListener(photo.OnStopVideo);
		c.m_AutoCancelRecord = new UnityEvent();
		c.m_AutoCancelRecord.AddListener(photo.OnCancelVideo);

		// While this scene is loaded, a preview of a photo or video taken in the game ends back in the game.
		UnityAction back = c.OnBackFromPreview;
		us.uiSystem.uiPhotoPreview.m_OnFinishEvent.AddListener(back);
		us.uiSystem.uiVideoPreview.m_OnFinishEvent.AddListener(back);
		// Declared before the lambda is assigned, so the lambda can unsubscribe itself.
		UnityAction<Scene> unload = null;
		unload = s =>
		{
			// The preview panels outlive this scene on the global object. The listeners pointing
			// at this controller are removed on the first scene unload after the build, and the
			// handler then removes itself.
			us.uiSystem.uiPhotoPreview.m_OnFinishEvent.RemoveListener(back);
			us.uiSystem.uiVideoPreview.m_OnFinishEvent.RemoveListener(back);
			SceneManager.sceneUnloaded -= unload;
		};
		SceneManager.sceneUnloaded += unload;
	}
}
