/*
 * Replaces the camera's rendered image with the texture given to SetRenderTexture; with no texture
 * set, nothing is copied into dest.
 */
using UnityEngine;
using Console;

public class DiscardRender : MonoBehaviour 
{
	private Texture mTexture;

	public void SetRenderTexture( Texture texture )
	{
		mTexture = texture;
	}

	void OnDisable()
	{
		// Clearing on disable means a re-enabled component copies nothing until SetRenderTexture
		// is called again.
		mTexture = null;
	}

	void OnRenderImage( RenderTexture src, RenderTexture dest )
	{
		if( mTexture != null )
		{
			Graphics.Blit( mTexture, dest );
		}
	}


}
