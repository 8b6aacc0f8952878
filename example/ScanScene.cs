// Builds the scene "QuavilorGame": the AR camera rendering the device picture into the texture the scan game samples, the game with its UI, and the collectable figures (blank placeholders for art).
using UnityEngine;
using UnityEngine.UI;

public static class ScanScene
{
	// The collectables' names, as the odds in the host data ("data" of example/settings.json) name them.
	public static readonly string[] Targets = { "quavilor_bingxin", "quavilor_tianji", "quavilor_taixu", "quavilor_wangliang", "quavilor_yijian", "quavilor_yunlu" };

	public static void Build()
	{
		RenderTexture picture = new RenderTexture(160, 120, 24);
		Make.Add<Camera>("ARCamera", null).targetTexture = picture;

		QuavilorGameController game = Make.Add<QuavilorGameController>("QuavilorGame", null);
		Transform g = game.transform;
		game.m_RenderTexture = picture;

		// Only the picked figure is active under ScanTarget, which shows once the picture was steady.
		game.m_ScanTarget = Make.Obj("ScanTarget", g, false);
		ParseSpawnResult result = game.m_Result = Make.Add<ParseSpawnResult>("Result", g);
		result.m_Targets = new ParseSpawnResult.SpawnTarget[Targets.Length];
		for (int i = 0; i < Targets.Length; i++)
		{
			GameObject t = Figure(Targets[i], game.m_ScanTarget.transform);
			QuavilorAnimationPlayer p = t.AddComponent<QuavilorAnimationPlayer>();
			p.m_StartupAnim = "show";
			p.m_SpecialAnim = "idle_special";
			p.m_TouchAnim = "skill";
			result.m_Targets[i] = new ParseSpawnResult.SpawnTarget { m_Key = Targets[i], m_Target = t };
		}

		Transform ui = Make.Add<Canvas>("Canvas", g).transform;
		game.m_ScanUI = Panel("ScanUI", ui);
		game.m_ScanLineBehaviour = Make.Add<ScanLineBehaviour>("ScanLine", game.m_ScanUI);
		game.m_ScanLineBehaviour.gameObject.AddComponent<Image>();
		RandomText hint = game.m_RandomHint = Make.Add<RandomText>("Hint", game.m_ScanUI);
		hint.m_Text = hint.gameObject.AddComponent<Text>();
		hint.m_Strings = new[] { "对准桌面上的图案", "保持手机稳定", "换一个有花纹的地方试试" };
		// A guide figure that plays random animations while scanning and answers a touch.
		RandomAnimation guide = Figure("Guide", game.m_ScanUI).AddComponent<RandomAnimation>();
		guide.m_Target = guide.GetComponent<Animator>();
		guide.m_Animations = new[] { new RandomAnimPercent { m_Name = "idle", m_Percent = 3 }, new RandomAnimPercent { m_Name = "idle_special", m_Percent = 1 } };
		guide.m_DeltaTime = 2;
		guide.m_TouchAnim = "skill";

		game.m_KeepStableUI = Panel("KeepStableUI", ui);
		game.m_Progress = Make.Text("Progress", game.m_KeepStableUI);
		game.m_FinishUI = Panel("FinishUI", ui);
		UICaptureResult caught = Make.Add<UICaptureResult>("Caught", game.m_FinishUI);
		caught.m_Text = caught.gameObject.AddComponent<Text>();
		caught.m_Result = result;
		// The URL button hands the result back to the host app.
		Button url = Make.Button("URLButton", ui, null);
		url.onClick.AddListener(url.gameObject.AddComponent<BackFromUnity>().onBackPress);
		game.m_URLButton = (RectTransform)url.transform;
		game.m_RestartButton = (RectTransform)Make.Button("RestartButton", ui, game.RestartGame).transform;
	}

	static RectTransform Panel(string name, Transform parent)
	{
		return Make.Obj(name, parent).transform as RectTransform;
	}

	// A figure with an Animator; keys 1-3 play its animations.
	static GameObject Figure(string name, Transform parent)
	{
		GameObject f = Make.Obj(name, parent);
		Make.Anim(f, "idle", ("show", 1.5f), ("idle", 2f), ("idle_special", 3f), ("skill", 2f));
		f.AddComponent<AnimationTest>();
		return f;
	}
}
