/*
 * Camera screen that takes watermarked photos and videos and keeps an AR object root following the
 * camera unless locked. A photo is a single CaptureCamera save whose result goes to
 * onCaptureSaved. A video runs in steps: OnStartVideo asks the recorder to start, and
 * onRecordStarted, registered in Start, switches the UI and grabs a thumbnail. OnStopVideo stops
 * the audio and shows the end mark, whose animation calls StopVideo to stop the recorder.
 * onRecordStopped then hands the video and thumbnail to OnVideoSavedHandler, while OnCancelVideo
 * sets a flag that makes both recorder callbacks return early.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;

[RequireComponent(typeof(CanvasGroup))]
public class UiPhotograph : UiBase
{
	protected enum MediaMode
	{
		EPHOTO,
		EVIDEO
	}

	[Header("UI")]
	public Button photoMode = null;
	public Button videoMode = null;
	public Button takePhoto = null;
	public Button takeVideo = null;
	public Button stopVideo = null;
	public Button lockUnlock = null;
	public Text recordText = null;
	public Button m_VideoSmooth = null;
	public Button m_VideoHigh = null;
	public Animator m_VideoHighTip = null;

	[Header("WaterMark")]
	public GameObject waterMark = null;
	public GameObject videoMark = null;

	[Header("Functions")]
	public CaptureCamera capture = null;
	public DiscardRender gaussReplace = null;
	public Canvas BgCameraCanvas = null;
	public Image BgCameraCanvasImage = null;
	public CaptureCamera.OnSaveToFile onCaptureSaved = null;
	public OnVideoSaved OnVideoSavedHandler = null;
	protected MediaMode mMode = MediaMode.EPHOTO;
	protected bool mbTakePhoto = false;
	protected cn.solvatia.SolvatiaRecorder.VideoClarity videoClarity = cn.solvatia.SolvatiaRecorder.VideoClarity.SMOOTH;

	/// <summary>
	/// Set in Start once the recorder handlers are registered; the recording buttons do nothing
	/// before that.
	/// </summary>
	private bool mbCanRecord = false;
	/// <summary>
	/// mbRecordStart follows the user's start and stop. mbRecordedStarted is set only when the
	/// recorder reports it has started, and it drives the timer.
	/// </summary>
	private bool mbRecordStart = false;
	private bool mbRecordedStarted = false;
	/// <summary>
	/// Set by OnCancelVideo and cleared only by the next OnStartVideo.
	/// </summary>
	private bool mbCancelRecord = false;
	private bool mbInitVideoCamera = false;
	private bool mbLocked = false;
	
	private Vector3 mDefaultPosToCamera = new Vector3();
	private Vector3 mDefaultRotToCamera = new Vector3();
	
	private string mFileName = null;
	private string mVideoCachePath = null;
	private string mVideoThumb = null;
	private Texture2D mThumbTex = null;
	private bool mbThumbSave = false;
	private bool mbThumbSuccess = false;

	public delegate void OnVideoSaved(Texture2D tex, string video, string thumb);
	public GameObject hideOnRecord = null;
	public GameObject showOnRecord = null;

	/*
	 * AR相关
	 */
	public GameObject objectRoot = null;
	public GameObject m_ARCameraRoot = null;

	private float mRecordTime = 0.0f;
	private AnimationEventListener postVideo = null;

	private void Start()
	{
		GlobalSettingsAr.GetDefaultVideoCachePath(ref mVideoCachePath);
		postVideo = videoMark.GetComponent<AnimationEventListener>();

		if(objectRoot != null)
		{
			mDefaultPosToCamera = objectRoot.transform.position;
			mDefaultRotToCamera = objectRoot.transform.rotation.eulerAngles;
		}

		// The configured clarity is applied to the recorder before being read back, so the
		// recorder's own value is used when no configuration exists.
		if(Console.MainConsole.configuration != null)
		{
			cn.solvatia.SolvatiaRecorder.SetVideoClarity(Console.MainConsole.configuration.video);
		}
		videoClarity = cn.solvatia.SolvatiaRecorder.videoClarity;

		mbCanRecord = true;
		cn.solvatia.SolvatiaRecorder.OnRecorderStartedHandler = onRecordStarted;
		cn.solvatia.SolvatiaRecorder.OnRecorderStoppedHandler = onRecordStopped;

		// mbLocked starts false, so this toggle leaves the screen locked.
		if(Console.MainConsole.configuration != null && Console.MainConsole.configuration.lockAtStart)
		{
			OnLockUnlock();
		}
	}

	private void Update()
	{
		if(mbRecordedStarted)
		{
			mRecordTime += Time.deltaTime;
			// Formats seconds with two integer digits and one decimal: 3.46 becomes "03.5".
			recordText.text = string.Format("{0:00.0}", mRecordTime);
		}

		UpdateObjectRoot();
	}
	public void OnVideoMode()
	{
		// Switching to the current mode does nothing. In video mode, only the clarity button
		// matching the current clarity is shown.
		if(mMode != MediaMode.EVIDEO)
		{
			mMode = MediaMode.EVIDEO;
			HighlightButton hbutton = videoMode.GetComponent<HighlightButton>();
			if(hbutton)
			{
				hbutton.SetHighlight();
			}

			hbutton = photoMode.GetComponent<HighlightButton>();
			if(hbutton)
			{
				hbutton.ResetHighlight();
			}

			takeVideo.gameObject.SetActive(true);
			takePhoto.gameObject.SetActive(false);

			if(m_VideoHigh != null)
			{
				m_VideoHigh.gameObject.SetActive(videoClarity == cn.solvatia.SolvatiaRecorder.VideoClarity.HIGH);
			}
			if(m_VideoSmooth != null)
			{
				m_VideoSmooth.gameObject.SetActive(videoClarity == cn.solvatia.SolvatiaRecorder.VideoClarity.SMOOTH);
			}
		}
	}

	public void OnPhotoMode()
	{
		if(mMode != MediaMode.EPHOTO)
		{
			mMode = MediaMode.EPHOTO;
			HighlightButton hbutton = videoMode.GetComponent<HighlightButton>();
			if(hbutton)
			{
				hbutton.ResetHighlight();
			}

			hbutton = photoMode.GetComponent<HighlightButton>();
			if(hbutton)
			{
				hbutton.SetHighlight();
			}

			takePhoto.gameObject.SetActive(true);
			takeVideo.gameObject.SetActive(false);

			if(m_VideoHigh != null)
			{
				m_VideoHigh.gameObject.SetActive(false);
			}
			if(m_VideoSmooth != null)
			{
				m_VideoSmooth.gameObject.SetActive(false);
			}
		}
	}

	/*
	 *UI按钮回调转接入口
	 */
	public void OnTakePhoto()
	{
		// Clicks are ignored until the previous capture callback has run; the watermark stays
		// visible for the capture.
		if(!mbTakePhoto)
		{
			waterMark.SetActive(true);
			mbTakePhoto = true;

			GlobalSettingsAr.GetPhotoFileName(ref mFileName);
			Debug.Log("JalvaTra:" + mFileName);
			
			capture.gameObject.SetActive(true);
			capture.enabled = true;
			
			capture.SaveToFile(mFileName, (Texture2D tex, string fileName, bool success) => {
				PlatformHelper.reportCustomEvent(PlatformHelper.GetString(20000), 
					PlatformHelper.GetString(20001), 
					PlatformHelper.GetCurPrototypeName());
					
				waterMark.SetActive(false);
				mbTakePhoto = false;
				
				capture.enabled = false;
				capture.gameObject.SetActive(false);

				if(onCaptureSaved != null)
				{
					onCaptureSaved(tex, fileName, success);
				}
			});
		}
	}

	public void OnStartVideo()
	{
		if(mbCanRecord && !mbRecordStart)
		{
			mbCancelRecord = false;
			mbRecordStart = true;
			waterMark.SetActive(true);
			capture.gameObject.SetActive(true);

			//背景图像兼容Plane隧道消失问题
			if(!mbInitVideoCamera)
			{
				// Done once: the background camera gets a depth one above the capture camera, so
				// it renders after it.
				GameObject bgCameraObj = GameObject.Find("BackMostCamera");
				if(bgCameraObj != null)
				{
					Camera bgCamera = bgCameraObj.GetComponent<Camera>();
					if(bgCamera != null)
					{
						bgCamera.depth = capture.GetComponent<Camera>().depth + 1;
					}
				}
				mbInitVideoCamera = true;
			}

			Debug.Log("JalvaTra: StartVideo");
			// The name joins the cache path, an integer from the current time and ".mp4", with no
			// separator added.
			mFileName = mVideoCachePath + GlobalSettingsAr.ConvertDateTimeToInt() + ".mp4";
			if(!Directory.Exists(mVideoCachePath))
			{
				Directory.CreateDirectory(mVideoCachePath);
			}

			mbThumbSave = mbThumbSuccess = false;
			GlobalSettingsAr.GetVideoThumbFileName(ref mVideoThumb);
			// Input stays blocked until onRecordStarted re-enables it.
			GetComponent<CanvasGroup>().interactable = false;
			cn.solvatia.SolvatiaRecorder.StartRecorder(mFileName);
		}
	}

	public void OnStopVideo()
	{
		// Does not stop the recorder itself; that happens in StopVideo once the end mark's
		// animation finishes.
		if(mbCanRecord && mbRecordStart)
		{
			mbRecordStart = false;
			showOnRecord.SetActive(false);
			waterMark.SetActive(false);
			videoMark.SetActive(true);

			if(gaussReplace != null)
			{
				// The thumbnail taken when recording began is shown through gaussReplace while the
				// recorder finishes.
				gaussReplace.SetRenderTexture(mThumbTex);
				gaussReplace.enabled = true;
			}
			cn.solvatia.SolvatiaRecorder.StopAudio();
		}
	}

	public void OnCancelVideo()
	{
		// Later calls are ignored until the next start. During a recording it resets the timer and
		// view and stops the recorder at once, and onRecordStopped then returns early, so no video
		// is delivered.
		if(!mbCancelRecord)
		{
			mbCancelRecord = true;
			if(mbRecordStart)
			{
				mbRecordStart = false;
				waterMark.SetActive(false);
				videoMark.SetActive(false);
				mRecordTime = 0.0f;
				mbRecordedStarted = false;
				onRecordView(false);

				if(gaussReplace != null)
				{
					gaussReplace.enabled = false;
				}
				cn.solvatia.SolvatiaRecorder.StopAudio();
				cn.solvatia.SolvatiaRecorder.StopRecorder();
			}
		}
	}
	
	//停止录制动画结束时调用
	public void StopVideo()
	{
		cn.solvatia.SolvatiaRecorder.StopRecorder();
	}

	public void OnToggleCamera()
	{
		// Only an active camera is switched, and only between back and front; any other direction
		// returns unchanged.
		if(Vuforia.CameraDevice.Instance.IsActive())
		{
			Vuforia.CameraDevice.CameraDirection direct = Vuforia.CameraDevice.Instance.GetCameraDirection();

			if(direct == Vuforia.CameraDevice.CameraDirection.CAMERA_BACK)
			{
				direct = Vuforia.CameraDevice.CameraDirection.CAMERA_FRONT;
			}
			else if(direct == Vuforia.CameraDevice.CameraDirection.CAMERA_FRONT)
			{
				direct = Vuforia.CameraDevice.CameraDirection.CAMERA_BACK;
			}
			else
			{
				return;
			}

			// The device camera is stopped and deinitialised before being reinitialised with the
			// new direction and started again.
			Vuforia.CameraDevice.Instance.Stop();
			Vuforia.CameraDevice.Instance.Deinit();
			Vuforia.CameraDevice.Instance.Init(direct);
			Vuforia.CameraDevice.Instance.Start();
		}
	}

	/// <summary>
	/// Toggles between the two clarities, updates the buttons, and stores the choice in the
	/// recorder and through PlatformHelper. The tip plays only when switching to high.
	/// </summary>
	public void OnChooseClarity()
	{
		if(videoClarity == cn.solvatia.SolvatiaRecorder.VideoClarity.SMOOTH)
		{
			videoClarity = cn.solvatia.SolvatiaRecorder.VideoClarity.HIGH;
		}
		else
		{
			videoClarity = cn.solvatia.SolvatiaRecorder.VideoClarity.SMOOTH;
		}
		if(m_VideoHigh != null)
		{
			m_VideoHigh.gameObject.SetActive(videoClarity == cn.solvatia.SolvatiaRecorder.VideoClarity.HIGH);
		}
		if(m_VideoSmooth != null)
		{
			m_VideoSmooth.gameObject.SetActive(videoClarity == cn.solvatia.SolvatiaRecorder.VideoClarity.SMOOTH);
		}

		cn.solvatia.SolvatiaRecorder.videoClarity = videoClarity;
		PlatformHelper.SetVideoClarity(cn.solvatia.SolvatiaRecorder.GetVideoClarityKey(videoClarity));

		if(videoClarity == cn.solvatia.SolvatiaRecorder.VideoClarity.HIGH && m_VideoHighTip)
		{
			m_VideoHighTip.Play("VideoHigh");
		}
	}

	public void onEditBgImg()
	{
		PlatformHelper.pickImage(editImageCallback);
	}

	protected void editImageCallback(string imagePath)
	{
		// Loads only an existing file, and only when both background references are set.
		if(File.Exists(imagePath) && BgCameraCanvas != null && BgCameraCanvasImage != null)
		{
			StartCoroutine(wwwLoadBgImage(imagePath));

		}
	}

	IEnumerator wwwLoadBgImage(string imageFile){
		WWW www = new WWW(getWWWLocalLoadPath(imageFile)); 
		yield return www;
		// On error the message is printed and the background is left unchanged; the request is
		// disposed either way.
		if(string.IsNullOrEmpty(www.error))
		{
			BgCameraCanvas.gameObject.SetActive(true);
			Texture2D tex = www.texture;
			// Keeps the pivot of the current sprite, so the image must already hold a sprite. Its
			// pivot is in pixels; Sprite.Create takes it normalized.
			Sprite current = BgCameraCanvasImage.sprite;
			Sprite spt = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(current.pivot.x / current.rect.width, current.pivot.y / current.rect.height));	
			BgCameraCanvasImage.sprite = spt;
		}
		else
			print("PRILAZA: " + www.error);
		www.Dispose();
	}

	/// <summary>
	/// Builds a file URL: "/a/b.jpg" becomes "file:/a/b.jpg" and "C:/b.jpg" becomes
	/// "file:/C:/b.jpg".
	/// </summary>
	private string getWWWLocalLoadPath(string path){
		string resPath = null;

		if(path.StartsWith("/"))
		{
			resPath = "file:" + path;
		}
		else
		{
			resPath = "file:/" + path;
		}

		return resPath;
	}

	public void OnLockUnlock()
	{
		// lockUnlock must carry a HighlightButton; the lock itself takes effect in
		// UpdateObjectRoot.
		mbLocked = !mbLocked;
		if(mbLocked)
		{
			lockUnlock.GetComponent<HighlightButton>().SetHighlight();
		}
		else
		{
			lockUnlock.GetComponent<HighlightButton>().ResetHighlight();
		}
	}
	
	private void onRecordStarted()
	{
		if(mbCancelRecord)
		{
			return;
		}
		
		mbRecordedStarted = true;
		onRecordView(true);
		GetComponent<CanvasGroup>().interactable = true;

		capture.enabled = true;
		// The thumbnail texture is kept in mThumbTex for gaussReplace and OnVideoSavedHandler.
		capture.SaveToFile(mVideoThumb, (Texture2D tex, string fileName, bool success) => {
			mbThumbSuccess = success;
			mbThumbSave = true;
			capture.enabled = false;
			mThumbTex = tex;
		});
	}

	private void onRecordStopped()
	{
		Debug.Log("JalvaTra: onRecordStopped");
		if(mbCancelRecord)
		{
			return;
		}

		// Resets the timer and view before delivering the recorded file, its thumbnail path and
		// its texture.
		mRecordTime = 0.0f;
		mbRecordedStarted = false;
		onRecordView(false);
		videoMark.SetActive(false);
		if(gaussReplace != null)
		{
			gaussReplace.enabled = false;
		}

		PlatformHelper.reportCustomEvent(
			PlatformHelper.GetString(20000), 
			PlatformHelper.GetString(20003), 
			PlatformHelper.GetCurPrototypeName());
		if(OnVideoSavedHandler != null)
		{
			OnVideoSavedHandler(mThumbTex, mFileName, mVideoThumb);
		}
	}

	private void onRecordStopping()
	{
		Debug.Log("JalvaTra onRecordStopping");
	}

	private void onRecordView(bool record)
	{
		takeVideo.gameObject.SetActive(!record);
		stopVideo.gameObject.SetActive(record);

		// If not assigned, a child named "HideOnRecord" is looked up and cached; showOnRecord must
		// be assigned.
		if(hideOnRecord == null)
		{
			Transform hide_on_record = this.transform.Find("HideOnRecord");
			if(hide_on_record != null)
			{
				hideOnRecord = hide_on_record.gameObject;
			}
		}

		if(hideOnRecord)
		{
			hideOnRecord.SetActive(!record);
		}
		showOnRecord.SetActive(record);
	}

	private void OnDisable()
	{
		mRecordTime = 0.0f;
	}

	private void UpdateObjectRoot()
	{
		if(objectRoot == null)return;

		// When unlocked, the root goes back under the AR camera root at the position recorded in
		// Start, used as a local position. Its x and z rotation are pinned to their start values,
		// so only the y angle follows the camera. When locked, the root is detached with its world
		// pose kept, so it stays put in the world.
		if(!mbLocked)
		{
			if(objectRoot.transform.parent == null)
			{
				objectRoot.transform.SetParent(m_ARCameraRoot.transform, true);
				objectRoot.transform.localPosition = mDefaultPosToCamera;
			}

			Vector3 rot = objectRoot.transform.rotation.eulerAngles;
			rot.x = mDefaultRotToCamera.x;
			rot.z = mDefaultRotToCamera.z;
			objectRoot.transform.rotation = Quaternion.Euler(rot);
		}
		else
		{
			if(objectRoot.transform.parent != null)
			{
				objectRoot.transform.SetParent(null, true);
			}
		}
	}
}
