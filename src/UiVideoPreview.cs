using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using SolvaTia;

[RequireComponent(typeof(CanvasGroup))]
public class UiVideoPreview : UiBase
{
    public Image photoPreview;
    public Animator animator;
    public InputField input;

    public MessageNative m_Message;

    private bool mSaving = false;
    readonly string FADEOUT = "FadeOut";

    private Sprite mSprite;

    private ARCameraNetwork mNetwork;

    private UnityScene mUS;

    private bool mVideoUploaded;
    private bool mThumbUploaded;

    private ComVideo mComVideo;

    private bool mbShare;
    private string mShareTitle;

    public string VideoPath { get; set; }
    public string ThumbPath { get; set; }

    void Start()
    {
    }

    void Update()
    {
        if (mUS == null)
        {
            var gObj = GameObject.Find(GlobalSettingsAr.GLOBAL_OBJ);
            if (gObj)
            {
                mUS = gObj.GetComponent<UnityScene>();
            }
        }

        if (mNetwork == null && mUS)
        {
            mNetwork = mUS.network;
        }
    }

    public UnityEvent m_OnFinishEvent;

    public void SetTexture(Texture2D texture)
    {
        if (texture != null)
        {
            mSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            photoPreview.sprite = mSprite;
        }
    }

    void OnEnable()
    {
        var group = GetComponent<CanvasGroup>();
        group.interactable = true;
        if(input)
        { 
            input.text = string.Empty;
            input.enabled = true;
        }

        mbShare = false;
        mShareTitle = string.Empty;
    }

    void OnDisable()
    {
        if (!mThumbUploaded)
        {
            try
            {
                if (File.Exists(ThumbPath))
                {
                    File.Delete(ThumbPath);
                }
            }
            catch (Exception ex)
            {

            }
        }

        if (!mVideoUploaded)
        {
            try
            {
                if (File.Exists(VideoPath))
                {
                    File.Delete(VideoPath);
                }
            }
            catch (Exception ex)
            {

            }
        }

        mVideoUploaded = false;
        mThumbUploaded = false;
        mComVideo = null;
        mSprite = null;
    }

    void OnApplicationFocus(bool focus)
    {
        if(mbShare && focus)
        {
            OnBackClick();
        }
    }

    /// <summary>
    /// 点击保存
    /// </summary>
    public void OnSave()
    {
        if (mNetwork == null || !mNetwork.HasLogin())
        {
            if (mUS && mUS.uiSystem)
            {
                mUS.uiSystem.ShowToastNow(Localization.L_NOTLOGIN, ToastType.TOAST_MidTranslation);
            }
            return;
        }

        string ret = string.Empty;
        if (!mVideoUploaded && input && !string.IsNullOrEmpty(input.text))// 视频未成功上传时输入框可编辑
        {
            PlatformHelper.CheckSensitiveWords(input.text, ref ret);
        }
        if (!string.IsNullOrEmpty(ret))
        {
            if (mUS && mUS.uiSystem)
            {
                mUS.uiSystem.ShowMessage(ret);
            }
            mbShare = false;
            return;
        }

        if (input && input.text != string.Empty)
        {
            mShareTitle = input.text;
        }

        if (!mSaving)
        {
            if (mUS && mUS.uiSystem && mUS.uiSystem.uiProgress)
            {
                mUS.uiSystem.uiProgress.gameObject.SetActive(true);
            }

            GetComponent<CanvasGroup>().interactable = false;
            mSaving = true;

            if (!mVideoUploaded)
            {
                uploadVideo();
            }
            else if (!mThumbUploaded)
            {
                uploadThumb();
            }
            else 
            {
                uploadObj();
            }
        }
    }

        /// <summary>
    /// 点击分享
    /// </summary>
    public void OnShare()
    {
        if (mNetwork == null || !mNetwork.HasLogin())
        {
            if (mUS && mUS.uiSystem)
            {
                mUS.uiSystem.ShowToastNow(Localization.L_NOTLOGIN, ToastType.TOAST_MidTranslation);
            }
            return;
        }

        if (mbShare)
        {
            return;
        }

        mbShare = true;

        if (string.IsNullOrEmpty(mShareTitle))
        {
            mShareTitle = input ? input.text : string.Empty;
        }

        if (string.IsNullOrEmpty(mShareTitle))
        {
            PlatformHelper.GetDefaultTitle(ref mShareTitle);
        }

        PlatformHelper.ShareVideo(VideoPath, mShareTitle);

        if(m_Message)
        {
             m_Message.onShareResult=OnShareResult;
        }
    }

    void OnShareResult(bool complete)
    {
            if(mbShare)
            {
                mbShare = false;
                if(complete)
                {
                    PlatformHelper.reportCustomEvent(PlatformHelper.GetString(20007), PlatformHelper.GetString(20008), PlatformHelper.GetString(20046));
                  
                    if(m_Message!=null)
                    {
                        m_Message.onShareResult = null;
                    }
                    
                    OnBackClick();
                }
            }
    }

    /// <summary>
    /// 点击播放
    /// </summary>
    public void OnPlay()
    {
        string v = VideoPath;
#if UNITY_IOS
        if (!GlobalSettingsAr.IS_MAINLAND)
        {
            v = "file://" + v;
        }
#endif
        Handheld.PlayFullScreenMovie(v, Color.black, FullScreenMovieControlMode.CancelOnInput);
    }

    /// <summary>
    /// 点击返回
    /// </summary>
    public void OnBackClick()
    {
        if (animator != null)
            animator.Play(FADEOUT);
        else
            OnAnimationFinish(FADEOUT);
    }

    void OnAnimationFinish(string name)
    {
        if (name == FADEOUT)
        {
            gameObject.SetActive(false);
            if (BackUi != null)
            {
                BackUi.gameObject.SetActive(true);
            }

            GetComponent<CanvasGroup>().interactable = true;

            if (m_OnFinishEvent != null)
            {
                m_OnFinishEvent.Invoke();
            }
        }
    }

    private void onSaveResult(bool success)
    {
        mSaving = false;
        mUS.uiSystem.uiProgress.gameObject.SetActive(false);

        if (success)
        {
            if (mbShare)
            {
                PlatformHelper.ShareVideo(VideoPath, mShareTitle);
            }
            else
            {
                PlatformHelper.reportCustomEvent(PlatformHelper.GetString(20000), PlatformHelper.GetString(20004), PlatformHelper.GetCurPrototypeName());
                OnBackClick();
            }
        }
        else
        {
            GetComponent<CanvasGroup>().interactable = true;
            mbShare = false;
            mUS.uiSystem.ShowToastNow(Localization.L_UPLOAD_FAILED, ToastType.TOAST_MidTranslation);
        }
    }

    private void uploadVideo()
    {
        if (mNetwork)
        {
            mNetwork.UploadFile(VideoPath, Console.MainConsole.configuration.userId, (ARCameraNetwork.UploadFileRequest vRequest) =>
            {
                Debug.Log("Unity Nova: upload video result");
                if (vRequest != null && !string.IsNullOrEmpty(vRequest.mResult))
                {
                    UploadResult res = JsonUtility.FromJson<UploadResult>(vRequest.mResult);
                    if (res != null && !string.IsNullOrEmpty(res.link))
                    {
                        mVideoUploaded = true;
                        if (input)
                        {
                            input.enabled = false;
                        }
                        if (!string.IsNullOrEmpty(vRequest.mNewPath))
                        {
                            VideoPath = vRequest.mNewPath;
                        }
                        mComVideo = new ComVideo();
                        mComVideo.filename = res.link;
                        mComVideo.pagepath = res.page;

                        Debug.Log("Unity Nova: videl link:" + mComVideo.filename);
                        uploadThumb();
                    }
                    else
                    {
                        onSaveResult(false);
                    }
                }
                else
                {
                    onSaveResult(false);
                }
            });
        }
        else
        {
            onSaveResult(false);
        }
    }

    private void uploadThumb()
    {
        if (mThumbUploaded)
        {
            return;
        }

        mNetwork.UploadFile(ThumbPath, Console.MainConsole.configuration.userId, (ARCameraNetwork.UploadFileRequest tRequest) => 
        {
            if (tRequest != null && !string.IsNullOrEmpty(tRequest.mResult))
            {
                Debug.Log("Unity Nova: thumb result:" + tRequest.mResult);

                UploadResult res = JsonUtility.FromJson<UploadResult>(tRequest.mResult);
                if (res != null && !string.IsNullOrEmpty(res.thumb))
                {
                    mThumbUploaded = true;
                    mComVideo.thumbpath = res.thumb;
                    uploadObj();
                    return;
                }
            }
            onSaveResult(false);
        });
    }

    private void uploadObj()
    {
        string str = JsonUtility.ToJson(new PandoraObjUpload
        {
            link = mComVideo.filename,
            title = input ? input.text : string.Empty,
            entity = "[" + JsonUtility.ToJson(mComVideo) + "]",
            proto = GlobalSettingsAr.VIDEO_OBJ_PROTOTYPE_ID
        });

        Debug.Log("Nova toCocos:" + str);
        string url = null;
        PlatformHelper.CreatePandoraObj(str, ref url);
        if (!string.IsNullOrEmpty(url))
        {
            StartCoroutine(mNetwork.PostObject(url, (UnityWebRequest request) =>
            {
                if (!request.isError && request.responseCode / 100 == 2)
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
        else
        {
            Debug.Log("Nova create PandoraObj failed");
            onSaveResult(false);
        }
    }

    private void OnPostObjectResult(UnityWebRequest request)
    {
        if (!request.isError && request.responseCode / 100 == 2)
        {
            PlatformHelper.AddOpusNumber();

            onSaveResult(true);
        }
        else
        {
            onSaveResult(false);
        }
    }

    
}
