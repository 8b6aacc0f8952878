/*
 * Takes a photo without the UI. Tagged canvas groups are made transparent and an optional
 * watermark is shown while the frame renders, and WyPhotoModifier supplies the texture. The
 * texture is saved as a JPG in the photo cache folder, the UI and watermark are restored, and
 * onPostPhoto receives the texture and file path (null when no texture came back).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Obsolete("Disable. Use CaptureCamera.")] 
public class ArPhotograph : MonoBehaviour {

	//拍摄水印
	public GameObject waterMark;

	// Use this for initialization
	void Start () {
	
	}

	void Awake()
	{
	}

	// Update is called once per frame
	void Update () {
	
	}

	bool mbTakingPhoto = false;

	public void doCapture()
	{
		// Ignores calls while a capture coroutine is still running; the flag is cleared only at
		// the coroutine's end.
		if (mbTakingPhoto)
			return ;
		StartCoroutine (generateTexture ());
	}



	private IEnumerator generateTexture()
	{
		mbTakingPhoto = true;
		GameObject[] canvasList = GameObject.FindGameObjectsWithTag ("UiCanvasGroup");
		List<CanvasGroup> canvasHandled = new List<CanvasGroup> ();
		foreach (GameObject go in canvasList) {
			CanvasGroup canvas = go.GetComponent<CanvasGroup> ();
			if (canvas != null && canvas.gameObject.activeSelf) {
				canvas.alpha = 0;
				canvasHandled.Add (canvas);
			}
		}
		if (waterMark != null)
			waterMark.SetActive (true);

		// Waiting for the end of the frame lets the hidden UI and the shown watermark take effect
		// before the texture is produced.
		yield return new WaitForEndOfFrame ();

		Texture2D tex = null;
		WyPhotoModifier.Instance.doPhotoModifier (ref tex);

		string fileName = null;

		//写入沙盒
		if (tex != null) 
		{
			byte[] currentPhoto = tex.EncodeToJPG ();
			tex.Apply();
			fileName = writeByteToFile (currentPhoto, GlobalSettingsAr.GetDefaultPhotoCachePath());
		}

		foreach (CanvasGroup canvas in canvasHandled) {
			canvas.alpha = 1;
		}

		if (waterMark != null)
			waterMark.SetActive (false);

		// handler
		if (WyPhotoModifier.Instance.onPostPhoto != null) {
			WyPhotoModifier.Instance.onPostPhoto (tex, fileName);
		}
		mbTakingPhoto = false;
	}

	private void advancedCapture()
	{
	}

	private string writeByteToFile(byte[] bytes, string folderPath)
	{
		if (!System.IO.Directory.Exists (folderPath)) {
			System.IO.Directory.CreateDirectory (folderPath);
		}
		string filename =  folderPath + GlobalSettingsAr.FILE_PREFIX + GlobalSettingsAr.ConvertDateTimeToInt ().ToString () + GlobalSettingsAr.PHOTO_POST_FIX;
		if (!System.IO.File.Exists (filename))
			System.IO.File.WriteAllBytes (filename, bytes);
		return filename;
	}

}
