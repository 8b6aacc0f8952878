/*
 * Shows a captured photo for review and lets a logged-in user save it online or share it.
 * SetTexture displays the image, and SetPhotoPath records the file and copies it into the device
 * album. Saving uploads the file, builds a JSON object from the returned link, thumbnail and page,
 * and then posts that object. onSaveResult then either starts a pending share or closes the panel.
 * Scene and network references are found lazily in Update, so a button pressed before they are
 * found acts as if no user is logged in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.IO;
using LitJson;
using SolvaTia;

public class UiPhotoPreview : UiBase
{
	public Image photoPreview = null;
	public Animator animator = null;
	public InputField input = null;

	public MessageNative m_Message;

	public UnityEvent m_OnFinishEvent = null;

	private Sprite mSprite = null;
	/// <summary>
	/// Blocks a second save while one is in flight; cleared by onSaveResult and OnDisable.
	/// </summary>
	private bool mPhotoSaving = false;
	private string mPhotoPath = null;

	private ARCameraNetwork mNetwork = null;
	private UnityScene mUS = null;
	/// <summary>
	/// Set only after a complete upload reply. After that, a save skips straight to uploadObj and
	/// OnDisable keeps the local file.
	/// </summary>
	private bool mFileUploaded = false;
	private string mToCocos = null;
	/// <summary>
	/// True while a share is pending: repeated share clicks are ignored, and onSaveResult shares
	/// instead of closing.
	/// </summary>
	private bool mbShare = false;
	private string mShareTitle = null;

	private readonly string FADEOUT = "FadeOut";

	private void Start()
	{
	}

	private void Update()
	{
		if(mUS == null)
		{
			GameObject global = GameObject.Find(GlobalSettingsAr.GLOBAL_OBJ);
			if(global)
			{
				mUS = global.GetComponent<UnityScene>();
			}
		}
		if(mNetwork == null && mUS)
		{
			mNetwork = mUS.network;
		}
	}

	public void SetTexture(Texture2D texture)
	{
		if(texture != null)
		{
			mSprite = Sprite.Create(texture, new Rect(0,0,texture.width, texture.height),new Vector2(0.5f,0.5f));
			photoPreview.sprite = mSprite;
		}
	}

	public void SetPhotoPath(string path)
	{
		mPhotoPath = path;
		// Any copy or album failure, such as an already existing destination, is swallowed;
		// mPhotoPath is set regardless.
		try
		{
			string destFileName = null;
			GlobalSettingsAr.GetAlbumPhotoFile(ref destFileName);
			File.Copy(mPhotoPath, destFileName);
			PlatformHelper.SaveToAlbumPhoto(destFileName);
		}
		catch(Exception)
		{
			
		}
	}

	public void OnBackClick()
	{
		// Without an animator the finish handler runs directly, so the panel still closes.
		if(animator != null)
		{
			animator.Play(FADEOUT);
		}
		else
		{
			OnAnimationFinish(FADEOUT);
		}
	}

	public void OnPhotoSave()
	{
		if(mNetwork == null || !mNetwork.HasLogin())
		{
			if(mUS && mUS.uiSystem)
			{
				mUS.uiSystem.ShowToastNow(Localization.L_NOTLOGIN, ToastType.TOAST_MidTranslation);
			}
		}
		else
		{
			string msg = string.Empty;
			// Text is screened only before the first upload and only when it is non-empty; a
			// non-empty msg means the text was rejected.
			if(!mFileUploaded && input && !string.IsNullOrEmpty(input.text))
			{
				PlatformHelper.CheckSensitiveWords(input.text, ref msg);
			}
			
			if(!string.IsNullOrEmpty(msg))
			{
				if(mUS && mUS.uiSystem)
				{
					mUS.uiSystem.ShowMessage(msg);
				}
				// Drops any pending share so a rejected save cannot continue into sharing.
				mbShare = false;
			}
			else
			{
				if(input && input.text != string.Empty)
				{
					mShareTitle = input.text;
				}

				if(!mPhotoSaving)
				{
					GameObject global = GameObject.Find(GlobalSettingsAr.GLOBAL_OBJ);
					if(global)
					{
						UnityScene us = global.GetComponent<UnityScene>();
						if(mNetwork)
						{
							if(us.uiSystem && us.uiSystem.uiProgress)
							{
								us.uiSystem.uiProgress.gameObject.SetActive(true);
							}
							// Input stays blocked until onSaveResult re-enables it on failure or
							// the panel closes on success.
							CanvasGroup canvas = this.gameObject.GetComponent<CanvasGroup>();
							if(canvas != null)
							{
								canvas.interactable = false;
							}

							mPhotoSaving = true;
							if(!mFileUploaded)
							{
								uploadFile();
							}
							else
							{
								uploadObj();
							}
						}
					}
				}
			}
		}
	}

	public void OnPhotoShare()
	{
		if(mNetwork == null || !mNetwork.HasLogin())
		{
			if(mUS && mUS.uiSystem)
			{
				mUS.uiSystem.ShowToastNow(Localization.L_NOTLOGIN, ToastType.TOAST_MidTranslation);
			}
		}
		else if(mbShare)
		{}
		else
		{
			mbShare = true;
			// The title falls back from the stored title, to the input text, to the platform
			// default.
			if(string.IsNullOrEmpty(mShareTitle))
			{
				mShareTitle = input ? input.text : string.Empty;
			}

			if(string.IsNullOrEmpty(mShareTitle))
			{
				PlatformHelper.GetDefaultTitle(ref mShareTitle);
			}

			PlatformHelper.SharePhoto(mPhotoPath, mShareTitle);

			if(this.m_Message)
			{
				this.m_Message.onShareResult = OnShareResult;
			}
		}
	}

	private void OnShareResult(bool complete)
	{
		// Ignored unless a share is pending; an incomplete share leaves the panel open so the user
		// can try again.
		if(mbShare)
		{
			mbShare = false;
			if(complete)
			{
				PlatformHelper.reportCustomEvent(
					PlatformHelper.GetString(20007),
					PlatformHelper.GetString(20008),
					PlatformHelper.GetString(20045));
				OnBackClick();
			}
		}
	}

	private void OnAnimationFinish(string name)
	{
		if(name == FADEOUT)
		{
			// Deactivating the panel runs OnDisable, which cleans up the photo file and the upload
			// state.
			this.gameObject.SetActive(false);
			if(BackUi != null)
			{
				BackUi.gameObject.SetActive(true);
			}

			if(this.m_OnFinishEvent != null)
            { 
                m_OnFinishEvent.Invoke();
            }
		}
	}

	private void uploadFile()
	{
		Debug.Log("JalvaTra: uploadFile");
		if(mNetwork && !mFileUploaded)
		{
			mNetwork.UploadFile(mPhotoPath, Console.MainConsole.configuration.userId, (ARCameraNetwork.UploadFileRequest request) => {
				if(request != null)
				{
					UploadResult result = JsonUtility.FromJson<UploadResult>(request.mResult);
					if(result != null)
					{
						// Link, thumb and page must all be non-empty. Anything else, including a
						// null request or an unparsable reply, falls through to the failure path.
						if(!string.IsNullOrEmpty(result.link) && !string.IsNullOrEmpty(result.thumb) && !string.IsNullOrEmpty(result.page))
						{
							mFileUploaded = true;
							if(input)
							{
								input.enabled = false;
							}

							// The network may hand back a new path for the file, and later shares
							// use it.
							if(!string.IsNullOrEmpty(request.mNewPath))
							{
								mPhotoPath = request.mNewPath;
							}

							PandoraObjUpload to_cocos = new PandoraObjUpload();
							to_cocos.link = result.link;
                    		to_cocos.title = input ? input.text : string.Empty;
                    		to_cocos.proto = GlobalSettingsAr.PHOTO_OBJ_PROTOTYPE_ID;

							ComPhoto com = new ComPhoto();
							com.filename = result.link;
							com.pagepath = result.page;
							com.thumbpath = result.thumb;

							// The entity is a one-element JSON array, like "[{...}]", wrapping the
							// photo's file, page and thumbnail paths.
							to_cocos.entity = "[" + JsonUtility.ToJson(com) + "]";

							mToCocos = JsonUtility.ToJson(to_cocos);

							Debug.Log("JalvaTra toCocos:" + mToCocos);
							uploadObj();
							return;
						}
					}
				}

				Debug.Log("Upload failed");
				onSaveResult(false);
			});
		}
	}
	 
	private void uploadObj()
	{
		if(mFileUploaded && mNetwork)
		{
			string obj_json = null;
			// A throw from object creation is logged and treated like an empty result.
			try
			{
				PlatformHelper.CreatePandoraObj(mToCocos, ref obj_json);
			}
			catch(Exception e)
			{
				Debug.Log(e);
			}

			if(string.IsNullOrEmpty(obj_json))
			{
				Debug.Log("JalvaTra create obj failed");
				onSaveResult(false);
			}
			else
			{
				mNetwork.StartCoroutine(mNetwork.PostObject(obj_json, (UnityEngine.Networking.UnityWebRequest request) => {
					// Integer division keeps only the status class: 201 / 100 is 2 and counts as
					// success, while 404 / 100 is 4 and fails.
					if(!request.isError && request.responseCode / 100 == 2)
					{
						PlatformHelper.AddOpusNumber();
						onSaveResult(true);
					}
					else
					{
						onSaveResult(false);
					}
				}));
			}
		}
	}

	private void onSaveResult(bool success)
	{
		mPhotoSaving = false;
		if(mUS && mUS.uiSystem && mUS.uiSystem.uiProgress)
		{
			mUS.uiSystem.uiProgress.gameObject.SetActive(false);
		}
		if(success)
		{
			PlatformHelper.reportCustomEvent(
				PlatformHelper.GetString(20000),
				PlatformHelper.GetString(20002),
				PlatformHelper.GetCurPrototypeName());
			if(mbShare)
			{
				PlatformHelper.SharePhoto(mPhotoPath, mShareTitle);
			}
			else
			{
				OnBackClick();
			}
		}
		else
		{
			// On failure the panel stays open and usable. A retry after a successful file upload
			// only reposts the object.
			CanvasGroup canvas = this.gameObject.GetComponent<CanvasGroup>();
			if(canvas != null)
			{
				canvas.interactable = true;
			}
			mbShare = false;
			if(mUS && mUS.uiSystem)
			{
				mUS.uiSystem.ShowToastNow(Localization.L_UPLOAD_FAILED, ToastType.TOAST_MidTranslation);
			}
		}
	}

	private void OnEnable()
	{
		CanvasGroup canvas = this.gameObject.GetComponent<CanvasGroup>();
		if(canvas != null)
		{
			canvas.interactable = true;
		}

		// Resets per-showing state; the input is re-enabled because a successful upload disabled
		// it.
		mShareTitle = string.Empty;
		mbShare = false;
		if(input)
		{
			input.text = string.Empty;
			input.enabled = true;
		}
	}

	private void OnDisable()
	{
		// Delete errors, for example a null path when no photo was set, are swallowed.
		if(!mFileUploaded)
		{
			try
			{
				File.Delete(mPhotoPath);
			}
			catch(Exception)
			{
				
			}
		}
		if(this.m_Message)
		{
			this.m_Message.onShareResult = null;
		}
		mPhotoSaving = false;
		mFileUploaded = false;
	}

	private void OnApplicationFocus(bool focus)
	{
		// Returning to the app during a pending share closes the panel whether or not a share
		// result arrived.
		if(mbShare && focus)
		{
			OnBackClick();
		}
	}
}
