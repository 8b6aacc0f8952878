/*
 * Acts as the central UI hub. It routes capture results from uiPhotograph into the photo or video
 * preview panels, shows a frame-rate readout, and creates popup and toast prefabs as children of
 * its own transform. Start must run before any capture finishes, because that is where the capture
 * callbacks are assigned and the popup prefabs are loaded from Resources using the inspector path
 * fields.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SolvaTia;

public class UiSystem : MonoBehaviour
{
    public UiPhotograph uiPhotograph;
    public UiPhotoPreview uiPhotoPreview;
    public UiVideoPreview uiVideoPreview;

    public UiProgress uiProgress;

    public string popupYesMessage;
    public string popupMessageYesNo;

    protected Text fpsText;
    protected GameObject mPopupYesMessage;
    protected GameObject mPopupMessageYesNo;
    public GameObject[]         toastObj = new GameObject[1];

    void Start()
    {
        // Plain assignment replaces any handler already set on uiPhotograph, so these two methods
        // become its only capture listeners.
        uiPhotograph.onCaptureSaved = OnPostPhoto;
        uiPhotograph.OnVideoSavedHandler = OnShowVideoPreview;

        // The FPS readout is optional: without a child named FPSText, fpsText stays null and
        // Update only counts frames.
        var fpsName = transform.Find("FPSText");
        if (fpsName != null)
        {
            fpsText = fpsName.GetComponent<Text>();
        }
        
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;

        if (mPopupYesMessage == null)
        {
            mPopupYesMessage = Resources.Load(popupYesMessage) as GameObject;
        }

        // The yes/no prefab is loaded only when a path is configured; otherwise ShowMessageYesNo
        // returns null.
        if (mPopupMessageYesNo == null && !string.IsNullOrEmpty(popupMessageYesNo))
        {
            mPopupMessageYesNo = Resources.Load(popupMessageYesNo) as GameObject;
        }
    }

    const float updateInterval = 1.0f;
    int frames = 0;
    float lastInterval;
    void Update()
    {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        // Frames are counted against real time once per second or more, e.g. 63 frames over 1.05 s
        // gives 60, shown as "60.0"; 7.5 would show as "07.5".
        if (fpsText != null && timeNow > lastInterval + updateInterval)
        {
            float fps = frames / (timeNow - lastInterval);
            fpsText.text = fps.ToString("00.0");
            frames = 0;
            lastInterval = timeNow;
        }
    }
    /// <summary>
    /// Only a successful capture switches panels; on failure the photograph UI stays active.
    /// </summary>
    private void OnPostPhoto(Texture2D tex, string path, bool success)
    {
        if (success && uiPhotograph != null && uiPhotoPreview != null)
        {
            uiPhotograph.gameObject.SetActive(false);
            // BackUi tells the preview which panel to reactivate when it fades out.
            uiPhotoPreview.BackUi = uiPhotograph;
            uiPhotoPreview.gameObject.SetActive(true);
            uiPhotoPreview.SetTexture(tex);
            uiPhotoPreview.SetPhotoPath(path);
        }
    }

    private void OnShowVideoPreview(Texture2D tex, string path, string thumb)
    {
        if (uiPhotograph != null && uiVideoPreview != null)
        {
            uiPhotograph.gameObject.SetActive(false);
            uiVideoPreview.BackUi = uiPhotograph;
            uiVideoPreview.VideoPath = path;
            uiVideoPreview.ThumbPath = thumb;
            uiVideoPreview.gameObject.SetActive(true);
            uiVideoPreview.SetTexture(tex);
            // The copy goes to the file named by GetAlbumVideoFile before saving to the album,
            // because UiVideoPreview deletes VideoPath on disable when the upload did not succeed.
            // Any exception here is caught after the preview is already shown.
            try
            {
                if (File.Exists(path))
                {
                    string newFile = null;
                    GlobalSettingsAr.GetAlbumVideoFile(ref newFile);
                    File.Copy(path, newFile);
                    PlatformHelper.SaveToAlbumVideo(newFile);
                }
            }
            catch (Exception ex)
            {

            }
        }
    }

    private void OnSavePhotoObjResult(int result)
    {
        Debug.Log("Nova " + result);
    }

    /// <summary>
    /// Each call creates a new popup under this transform and returns it so the caller can react to
    /// it; it returns null when the prefab was not loaded.
    /// </summary>
    public PopupYesMessage ShowMessage(string text)
    {
        if (mPopupYesMessage)
        {
            GameObject obj = Instantiate(mPopupYesMessage, transform, false);
            obj.SetActive(true);
            PopupYesMessage popup = obj.GetComponent<PopupYesMessage>();
            popup.SetText(text);
            return popup;
        }
        return null;
    }

    public PopupMessageYesNo ShowMessageYesNo(string text)
    {
        if (mPopupMessageYesNo != null)
        {
            GameObject obj = Instantiate(mPopupMessageYesNo, transform, false);
            obj.SetActive(true);
            PopupMessageYesNo popup = obj.GetComponent<PopupMessageYesNo>();
            popup.SetText(text);
            return popup;
        }
        return null;
    }

    public GameObject ShowPopupMessage(GameObject prefab)
    {
        if (prefab)
        {
            GameObject obj = Instantiate(prefab, transform, false);
            obj.SetActive(true);
            return obj;
        }
        return null;
    }

    /// <summary>
    /// Only TOAST_MidTranslation is handled, using toastObj[0]; other types show nothing. The toast
    /// destroys itself when its animation finishes.
    /// </summary>
    public void ShowToastNow(string msg, ToastType type)
    {
        if (ToastType.TOAST_MidTranslation == type && toastObj != null && toastObj.Length > 0)
        {
            GameObject temp_toast = GameObject.Instantiate(toastObj[0], this.transform);
            //将GameObject设置为当前Object的子物体
            if (temp_toast)
            {
                UiToast toast = temp_toast.GetComponent<UiToast>();
                toast.SetText(msg);
                //激活GameObject
                temp_toast.SetActive(true);
            }
        }
    }
}
