// The start: scene "ARCamera": the AR camera with the objects it shows and the background camera, joined to the global camera UI.
using UnityEngine;
using UnityEngine.UI;

public static class ARCameraScene
{
	public static void Build()
	{
		GameObject bg = new GameObject("BackMostCamera");
		bg.AddComponent<Camera>().depth = -1;
		Canvas canvas = Make.Add<Canvas>("BgCameraCanvas", null, false);
		Image image = Make.Add<Image>("Image", canvas.transform);
		image.sprite = Make.Sprite();
		GameObject ar = new GameObject("ARCamera");
		ar.AddComponent<Camera>();
		GameObject objects = new GameObject("ObjectRoot");
		objects.transform.SetParent(ar.transform, false);
		objects.transform.localPosition = new Vector3(0, 0, 2);
		new GameObject("Figure").transform.SetParent(objects.transform, false);
		// The shown object's utility scripts: the data set, a move and scale in, its shader queue, a VFX start.
		ar.AddComponent<Trackable.VuforiaDatasetLoader>().Datasets = new[] { "ARCamera" };
		bg.AddComponent<MirrorCamera>();
		SetScreenOrientation so = ar.AddComponent<SetScreenOrientation>();
		so.m_Orientation = ScreenOrientation.Portrait;
		so.m_Portrait = true;
		GameObject logo = Make.Obj("Logo", objects.transform);
		MoveFromTo move = logo.AddComponent<MoveFromTo>();
		move.m_Target = logo.transform;
		move.m_From = Make.Obj("From", objects.transform).transform;
		move.m_To = Make.Obj("To", objects.transform).transform;
		move.m_To.localPosition = new Vector3(0, 1, 0);
		move.m_MoveCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		ScaleFromTo scale = logo.AddComponent<ScaleFromTo>();
		scale.m_Target = logo.transform;
		scale.m_From = Vector3.zero;
		scale.m_ScaleCurve = move.m_MoveCurve;
		logo.AddComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Transparent"));
		logo.AddComponent<FixShaderQueue>();
		GameObject effect = Make.Add<EffectSettings>("Effect", objects.transform).gameObject;
		Make.Add<OnStartSendCollision>("Sparks", Make.Obj("Emitter", effect.transform).transform);
		// The web-view demo: a falling cube hits the target and the page shows an alert.
		GameObject cube = Make.Add<UniWebViewCube>("WebViewCube", objects.transform).gameObject;
		cube.GetComponent<UniWebViewCube>().webViewDemo = cube.AddComponent<UniWebDemo>();
		cube.AddComponent<Rigidbody>();
		cube.AddComponent<BoxCollider>();
		GameObject target = Make.Add<BoxCollider>("Target", objects.transform).gameObject;
		target.transform.localPosition = new Vector3(0, -2, 0);
		GameObject ui = Make.Obj("ARCameraUI", null);
		Make.Button("Back", ui.transform, ui.AddComponent<BackFromUnity>().onBackPress);
		// The old screen shot (obsolete, still callable): the watermark over the screen.
		ui.AddComponent<ArPhotograph>().waterMark = Make.Obj("ScreenMark", ui.transform, false);
		UiPhotograph p = GameObject.Find(GlobalSettingsAr.GLOBAL_OBJ).GetComponent<UnityScene>().uiSystem.uiPhotograph;
		p.objectRoot = objects;
		p.m_ARCameraRoot = ar;
		p.BgCameraCanvas = canvas;
		p.BgCameraCanvasImage = image;
	}
}
