using UnityEngine;

/// <summary>
/// Produces the photo from the screen and tells who listens that it was saved.
/// </summary>
public class WyPhotoModifier
{
	public delegate void OnPostPhoto(Texture2D tex, string fileName);

	public static readonly WyPhotoModifier Instance = new WyPhotoModifier();

	public OnPostPhoto onPostPhoto;

	/// <summary>
	/// Reads the current screen into a new texture.
	/// </summary>
	public void doPhotoModifier(ref Texture2D tex)
	{
		tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();
	}
}
