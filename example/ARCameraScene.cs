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
		GameObject ui = Make.Obj("ARCameraUI", null);
		Make.Button("Back", ui.transform, ui.AddComponent<BackFromUnity>().onBackPress);
		// The old screen shot (obsolete, still callable): the watermark over the screen.
		ui.AddComponent<ArPhotograph>().waterMark = Make.Obj("ScreenMark", ui.transform, false);
		UiPhotograph p = GameObject.Find(GlobalSettingsAr.GLOBAL_OBJ).GetComponent<UnityScene>().uiSystem.uiPhotograph;
		p.objectRoot = objects;
		p.m_ARCameraRoot = ar;
		p.BgCameraCanvas = canvas;
		p.BgCameraCanvasImage = image;
		p.gameObject.SetActive(true);
	}
}
