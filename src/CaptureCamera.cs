/*
 * Grabs one camera frame on request. Every frame, OnRenderImage copies the camera image into a
 * temporary render texture, through the material if one is set. After the frame ends, OnPostRender
 * reads that texture into a Texture2D when a texture or file handler is set. Each handler fires
 * once and is then cleared, and the component disables itself after a capture, so it must be
 * re-enabled for the next one.
 */
using UnityEngine;
using System.Collections;
using  System;
public class CaptureCamera : MonoBehaviour {

	public delegate void OnSaveToTexture(Texture2D tex);
	public OnSaveToTexture onSaveToTextureHandler { protected get; set;}

	public delegate void OnSaveToFile(Texture2D tex, string path, bool success);
	public OnSaveToFile onSaveToFileHandler{ protected get; set;}

	/// <summary>
	/// These are read when the component is constructed, so the render texture keeps the screen
	/// size from that moment.
	/// </summary>
	protected int width = Screen.width;
	protected int height = Screen.height;


	public Material material;

	private RenderTexture mRenderTexture;

	private string mFilename;

	void Start()
	{


	}

	/// <summary>
	/// Only stores the target path and callback; the write happens in the next OnPostRender that
	/// has a render texture.
	/// </summary>
	public void SaveToFile(string filename, OnSaveToFile onFile)
	{
		mFilename = filename;
		onSaveToFileHandler = onFile;
	}

	IEnumerator OnPostRender()
	{
		yield return new WaitForEndOfFrame();

		// Either request waits until a frame has created mRenderTexture.
		if(mRenderTexture && (onSaveToTextureHandler != null || onSaveToFileHandler != null))
		{
			// ReadPixels reads from the active render texture, so this one is swapped in and the
			// previous one is restored afterwards.
			RenderTexture lastActiveRT = RenderTexture.active;

			RenderTexture.active = mRenderTexture;


			//将RenderTexture内容读到图片
			var tex = new Texture2D(mRenderTexture.width, mRenderTexture.height, TextureFormat.RGB24, false);
			//将 RenderTexture 输出到 Texture2D
			tex.ReadPixels(new Rect(0, 0, mRenderTexture.width, mRenderTexture.height), 0, 0, false);
			tex.Apply();
			RenderTexture.active = lastActiveRT;


			if(onSaveToTextureHandler != null)
			{
				onSaveToTextureHandler(tex);

				onSaveToTextureHandler = null;
			}



			//需要马上关闭这个，不然会有问题
			enabled = false;

			if(onSaveToFileHandler != null)
			{
				byte[] data = tex.EncodeToJPG();
				bool success = writeByteToFile(data, mFilename);
				onSaveToFileHandler (tex, mFilename, success);
				onSaveToFileHandler = null;
			}
		}
	}

	void OnRenderImage(RenderTexture src, RenderTexture dst)
	{
		InitRenderTexture();
		if(mRenderTexture != null)
		{
			if(material != null)
			{
				Graphics.Blit(src, mRenderTexture, material);
			}
			else
			{
				Graphics.Blit(src, mRenderTexture);
			}
		}
	}

	void InitRenderTexture()
	{
		if(mRenderTexture == null)
		{
			// Sized from width and height; released when this component is destroyed.
			mRenderTexture = RenderTexture.GetTemporary (width,  height);
		}
	}

	void ReleaseRenderTexture()
	{
		RenderTexture.ReleaseTemporary(mRenderTexture);
		mRenderTexture = null;
	}

	void OnDestroy()
	{
		ReleaseRenderTexture();
	}

	/// <summary>
	/// Creates any missing directory first, then returns false, after logging, when the file
	/// already exists or any IO step throws.
	/// </summary>
	bool writeByteToFile(byte[] bytes, string filename)
	{
		try
		{
			var dir = System.IO.Path.GetDirectoryName(filename);
			if (!System.IO.Directory.Exists(dir)) {
				System.IO.Directory.CreateDirectory (dir);
			}
			if (!System.IO.File.Exists (filename))
				System.IO.File.WriteAllBytes (filename, bytes);
			else
				throw new Exception("File already exist:"+ filename);
		}
		catch(Exception e)
		{
			Debug.Log(e);
			return false;
		}
		return true;
	}
}
