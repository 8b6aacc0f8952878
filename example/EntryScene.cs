// The start: scene "EntryScene" (build index 0): the load screen, the way back to the host, scene buttons, the network test and the utility scripts.
using UnityEngine;
using UnityEngine.UI;

public static class EntryScene
{
	public static void Build()
	{
		GameObject root = Make.Obj("EntryUI", null);
		root.AddComponent<Canvas>();
		Transform t = root.transform;
		BackFromUnity back = root.AddComponent<BackFromUnity>();
		UiLoadScene load = root.AddComponent<UiLoadScene>();
		load.back = Make.Button("Back", t, back.onBackPress);
		load.sceneInput = Make.Add<InputField>("SceneInput", t);
		load.enter = Make.Button("Enter", t, load.OnLoadScene);
		load.failedTip = Make.Text("FailedTip", t, "Failed to load the scene");
		// Scene buttons ask the host bridge to open their scene by name.
		Console.MainConsole console = GameObject.Find(GlobalSettingsAr.GLOBAL_OBJ).GetComponent<Console.MainConsole>();
		foreach (string scene in new[] { "ZombieDefence", "QuavilorGame", "ARCamera" })
		{
			Make.Button("Open" + scene, t, () => console.LoadScene(scene));
		}
		UiNetworkTest net = Make.Add<UiNetworkTest>("NetworkTest", t);
		net.login = Make.Button("Login", net.transform, null);
		Make.Button("GetObjects", net.transform, net.RequestGetObjects);
		Make.Button("PostObject", net.transform, net.RequestPostObj);
		Make.Button("UserData", net.transform, net.GetUserData);
		// The camera: the data sets from the cache folder, portrait orientation, a mirrored view, half gravity for the falling cube.
		GameObject cam = new GameObject("EntryCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<MirrorCamera>();
		cam.AddComponent<Trackable.VuforiaDatasetLoader>().Datasets = new[] { "ARCamera", "ZombieDefence" };
		SetScreenOrientation so = cam.AddComponent<SetScreenOrientation>();
		so.m_StartOrientation = ScreenOrientation.Portrait;
		so.m_Orientation = ScreenOrientation.AutoRotation;
		so.m_Portrait = so.m_PortraitUpsideDown = true;
		cam.AddComponent<GravitySetting>().m_Gravity = new Vector3(0, -4.9f, 0);
		// A logo that moves, turns and grows in, drawn after the other transparent objects, with a projected shadow.
		Transform stage = new GameObject("Stage").transform;
		GameObject logo = Make.Obj("Logo", stage);
		MoveFromTo move = logo.AddComponent<MoveFromTo>();
		move.m_Target = logo.transform;
		move.m_From = Make.Obj("LogoFrom", stage).transform;
		move.m_To = Make.Obj("LogoTo", stage).transform;
		move.m_To.position = new Vector3(0, 1, 0);
		move.m_To.rotation = Quaternion.Euler(0, 90, 0);
		move.m_ApplyRotation = true;
		move.m_MoveCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		ScaleFromTo scale = logo.AddComponent<ScaleFromTo>();
		scale.m_Target = logo.transform;
		scale.m_From = Vector3.zero;
		scale.m_ScaleCurve = move.m_MoveCurve;
		logo.AddComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Transparent"));
		logo.AddComponent<FixShaderQueue>();
		GameObject shadow = Make.Obj("LogoShadow", stage);
		shadow.AddComponent<Projector>().material = new Material(Shader.Find("Projector"));
		shadow.AddComponent<FixShaderQueue>().AddQueue = 2;
		// A VFX that starts with a collision each time its sparks are shown.
		GameObject effect = Make.Add<EffectSettings>("Effect", stage).gameObject;
		Make.Add<OnStartSendCollision>("Sparks", Make.Obj("Emitter", effect.transform).transform);
		// The web-view demo: a cube falls on the target and the page shows an alert.
		UniWebViewCube cube = Make.Add<UniWebViewCube>("WebViewCube", stage);
		cube.webViewDemo = cube.gameObject.AddComponent<UniWebDemo>();
		cube.gameObject.AddComponent<Rigidbody>();
		cube.gameObject.AddComponent<BoxCollider>();
		Make.Add<BoxCollider>("Target", stage).transform.position = new Vector3(0, -2, 0);
	}
}
