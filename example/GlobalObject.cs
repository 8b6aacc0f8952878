// The start: the persistent global object with the host bridge, the network client and the AR camera UI, as the scenes' editor data would hold it.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the object that every scene builder looks up by GlobalSettingsAr.GLOBAL_OBJ. Host.Boot
/// runs it through Player.Build before any scene is registered or loaded, so that lookup always
/// finds it.
/// </summary>
public static class GlobalObject
{
	public static void Build()
	{
		GameObject global = new GameObject(GlobalSettingsAr.GLOBAL_OBJ);
		// Kept across SceneManager.LoadScene, so the camera UI, the network client and their
		// listeners outlive scene changes. A scene that adds listeners here must remove them
		// itself, as ZombieDefenceScene does when a scene unloads.
		Object.DontDestroyOnLoad(global);
		global.AddComponent<Console.MainConsole>();
		SolvaTia.MessageNative message = global.AddComponent<SolvaTia.MessageNative>();
		UnityScene scene = global.AddComponent<UnityScene>();
		// The one network client; ZombieDefenceScene hands this same instance to its controller.
		scene.network = global.AddComponent<ARCameraNetwork>();
		// An inactive parent, so the toast and popup templates built under it stay hidden.
		Transform prefabs = Make.Obj("Prefabs", global.transform, false).transform;

		UiSystem ui = scene.uiSystem = Make.Add<UiSystem>("UiSystem", global.transform);
		ui.gameObject.AddComponent<Canvas>();
		Transform u = ui.transform;
		Make.Text("FPSText", u);
		ui.toastObj[0] = Toast(prefabs);
		// Each path is stored in a field and registered with Resources under that same field. A
		// load by the field's value therefore finds the built template, and the two strings cannot
		// differ.
		ui.popupYesMessage = "Prefabs/PopupYesMessage";
		ui.popupMessageYesNo = "Prefabs/PopupMessageYesNo";
		Resources.Register(ui.popupYesMessage, PopupYes(prefabs));
		Resources.Register(ui.popupMessageYesNo, PopupYesNo(prefabs));

		// Capture camera: off until a photo or video is taken; DiscardRender shows the thumbnail while a video stops.
		GameObject cam = Make.Obj("CaptureCamera", global.transform, false);
		// Depth 1 draws after cameras at the default depth and after the background camera at -1
		// in ARCameraScene.
		cam.AddComponent<Camera>().depth = 1;
		DiscardRender discard = cam.AddComponent<DiscardRender>();
		// Off at the start; the photograph UI receives it as gaussReplace.
		discard.enabled = false;
		CaptureCamera capture = cam.AddComponent<CaptureCamera>();

		ui.uiPhotograph = Photograph(u, capture, discard);
		ui.uiPhotoPreview = PhotoPreview(u, message);
		ui.uiVideoPreview = VideoPreview(u, message);
		ui.uiProgress = Make.Add<UiProgress>("Progress", u, false);
		ui.uiProgress.mTipText = Make.Text("Tip", ui.uiProgress.transform);
		// The camera UI also serves a paused game (time scale 0): its clips play on unscaled time.
		foreach (Animator a in global.GetComponentsInChildren<Animator>(true))
		{
			// This loop runs after every Make.Anim call in this method, and
			// GetComponentsInChildren(true) also reaches inactive objects such as Photograph and
			// the prefab templates. An Animator added after this point keeps its default update
			// mode.
			a.updateMode = AnimatorUpdateMode.UnscaledTime;
		}
	}

	// Hidden until a scene that uses it has joined its objects, so that its Start sees them.
	static UiPhotograph Photograph(Transform parent, CaptureCamera capture, DiscardRender discard)
	{
		GameObject go = Make.Obj("Photograph", parent, false);
		go.tag = "UiCanvasGroup";
		go.AddComponent<CanvasGroup>();
		UiPhotograph p = go.AddComponent<UiPhotograph>();
		Transform t = go.transform;
		p.capture = capture;
		p.gaussReplace = discard;
		// The mode and settings buttons sit under HideOnRecord; the record controls sit under
		// ShowOnRecord, which starts inactive.
		p.hideOnRecord = Make.Obj("HideOnRecord", t);
		Transform h = p.hideOnRecord.transform;
		p.photoMode = Make.Button("PhotoMode", h, p.OnPhotoMode, true);
		// Only the photo mode button starts highlighted; the other two highlight buttons start
		// plain.
		p.photoMode.GetComponent<HighlightButton>().HLDefault = true;
		p.videoMode = Make.Button("VideoMode", h, p.OnVideoMode, true);
		p.lockUnlock = Make.Button("LockUnlock", h, p.OnLockUnlock, true);
		Make.Button("ToggleCamera", h, p.OnToggleCamera);
		Make.Button("EditBg", h, p.onEditBgImg);
		// Both clarity buttons call the same OnChooseClarity and are built inactive.
		p.m_VideoSmooth = Make.Button("VideoSmooth", h, p.OnChooseClarity, false, false);
		p.m_VideoHigh = Make.Button("VideoHigh", h, p.OnChooseClarity, false, false);
		// With no default state, nothing plays when the tip is shown; its VideoHigh clip lasts 1.5
		// seconds when it is played.
		p.m_VideoHighTip = Make.Anim(Make.Obj("VideoHighTip", h), null, ("VideoHigh", 1.5f));
		p.takePhoto = Make.Button("TakePhoto", t, p.OnTakePhoto);
		// Of the three capture buttons, only TakePhoto starts active.
		p.takeVideo = Make.Button("TakeVideo", t, p.OnStartVideo, false, false);
		p.stopVideo = Make.Button("StopVideo", t, p.OnStopVideo, false, false);
		p.showOnRecord = Make.Obj("ShowOnRecord", t, false);
		p.recordText = Make.Text("RecordText", p.showOnRecord.transform);
		Make.Button("CancelVideo", p.showOnRecord.transform, p.OnCancelVideo);
		p.waterMark = Make.Obj("WaterMark", t, false);
		Make.Text("Text", p.waterMark.transform, "AR camera");
		// The stop animation's end stops the recorder.
		p.videoMark = Make.Obj("VideoMark", t, false);
		Make.Anim(p.videoMark, "VideoMark", ("VideoMark", 1f));
		AnimationEventListener l = p.videoMark.AddComponent<AnimationEventListener>();
		l.onAnimation = new AnimationEventListener.MyEvent();
		// The string that the event passes is ignored; the listener only calls StopVideo.
		l.onAnimation.AddListener(s => p.StopVideo());
		return p;
	}

	static UiPhotoPreview PhotoPreview(Transform parent, SolvaTia.MessageNative message)
	{
		GameObject go = Make.Obj("PhotoPreview", parent, false);
		go.AddComponent<CanvasGroup>();
		UiPhotoPreview v = go.AddComponent<UiPhotoPreview>();
		v.animator = Make.Anim(go, "FadeIn", ("FadeIn", 0.3f), ("FadeOut", 0.3f));
		v.m_Message = message;
		// A fresh event, so scenes can add listeners to it; ZombieDefenceScene adds one here and
		// later removes it.
		v.m_OnFinishEvent = new UnityEvent();
		v.photoPreview = Make.Add<Image>("Photo", go.transform);
		v.input = Make.Add<InputField>("Caption", go.transform);
		Make.Button("Save", go.transform, v.OnPhotoSave);
		Make.Button("Share", go.transform, v.OnPhotoShare);
		Make.Button("Back", go.transform, v.OnBackClick);
		return v;
	}

	static UiVideoPreview VideoPreview(Transform parent, SolvaTia.MessageNative message)
	{
		GameObject go = Make.Obj("VideoPreview", parent, false);
		go.AddComponent<CanvasGroup>();
		UiVideoPreview v = go.AddComponent<UiVideoPreview>();
		v.animator = Make.Anim(go, "FadeIn", ("FadeIn", 0.3f), ("FadeOut", 0.3f));
		v.m_Message = message;
		v.m_OnFinishEvent = new UnityEvent();
		// The video thumbnail goes into the field named photoPreview, the same field the photo
		// preview uses.
		v.photoPreview = Make.Add<Image>("Thumb", go.transform);
		v.input = Make.Add<InputField>("Caption", go.transform);
		Make.Button("Save", go.transform, v.OnSave);
		Make.Button("Share", go.transform, v.OnShare);
		Make.Button("Play", go.transform, v.OnPlay);
		Make.Button("Back", go.transform, v.OnBackClick);
		UiVideoAuthor a = Make.Add<UiVideoAuthor>("Author", go.transform);
		a.author = Make.Text("Name", a.transform);
		return v;
	}

	static GameObject Toast(Transform parent)
	{
		GameObject go = Make.Obj("Toast", parent);
		// The toast plays its Toast clip, 2 seconds long, each time it is shown.
		Make.Anim(go, "Toast", ("Toast", 2f));
		go.AddComponent<UiToast>().text = Make.Text("Text", go.transform);
		return go;
	}

	static GameObject PopupYes(Transform parent)
	{
		// Active itself, but hidden by the inactive Prefabs parent it is built under.
		GameObject go = Make.Obj("PopupYesMessage", parent);
		go.AddComponent<CanvasGroup>();
		Make.Anim(go, "MessagePopIn", ("MessagePopIn", 0.3f), ("MessagePopOut", 0.3f));
		PopupYesMessage m = go.AddComponent<PopupYesMessage>();
		m.message = Make.Text("Message", go.transform);
		Make.Button("Close", go.transform, m.OnClose);
		return go;
	}

	static GameObject PopupYesNo(Transform parent)
	{
		GameObject go = Make.Obj("PopupMessageYesNo", parent);
		go.AddComponent<CanvasGroup>();
		Make.Anim(go, "MessagePopIn", ("MessagePopIn", 0.3f), ("MessagePopOut", 0.3f));
		PopupMessageYesNo m = go.AddComponent<PopupMessageYesNo>();
		m.message = Make.Text("Message", go.transform);
		Make.Button("Sure", go.transform, m.OnSure);
		Make.Button("Cancel", go.transform, m.OnCancel);
		Make.Button("Close", go.transform, m.OnClose);
		return go;
	}
}

// Builds UI objects as the editor would: blank placeholder art, listeners to the scripts' methods.
public static class Make
{
	/// <summary>
	/// Every object gets a RectTransform, so UI layout works on it. The active state is set before
	/// parenting. SetParent with false keeps the default local position, rotation and scale under
	/// the parent. A null parent leaves the object at the scene root.
	/// </summary>
	public static GameObject Obj(string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.SetActive(active);
		if (parent != null)
		{
			go.transform.SetParent(parent, false);
		}
		return go;
	}

	public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	public static Text Text(string name, Transform parent, string text = "")
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	public static Sprite Sprite()
	{
		// Each call makes a new 4x4 texture and sprite with the pivot in the middle, so no two
		// callers share one.
		return UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
	}

	// A button with an image; a highlight button shows its pressed sprite as the highlight.
	public static Button Button(string name, Transform parent, UnityAction click, bool highlight = false, bool active = true)
	{
		GameObject go = Obj(name, parent, active);
		go.AddComponent<Image>().sprite = Sprite();
		Button b = go.AddComponent<Button>();
		// A null action leaves the button with no listeners. This suits callers that wire the
		// button afterwards, such as ScanScene's URL button, or never wire it, such as the network
		// test's Login.
		if (click != null)
		{
			b.onClick.AddListener(click);
		}
		if (highlight)
		{
			// SpriteState is a struct, so the copy is changed and then assigned back; without that
			// step the pressed sprite would be lost.
			SpriteState s = b.spriteState;
			s.pressedSprite = Sprite();
			b.spriteState = s;
			go.AddComponent<HighlightButton>();
		}
		return b;
	}

	// States with their clip lengths; the default state plays when the object is shown.
	public static Animator Anim(GameObject go, string defaultState, params (string, float)[] clips)
	{
		Animator a = go.AddComponent<Animator>();
		a.m_DefaultState = defaultState;
		foreach ((string state, float length) in clips)
		{
			// If a state name is repeated, the last length given is kept.
			a.m_ClipLengths[state] = length;
		}
		return a;
	}
}
