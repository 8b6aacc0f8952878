// Unity engine stand-in: textures as pixel buffers (Texture2D, RenderTexture), Graphics.Blit, JPEG encode/decode, Sprite.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		// rows bottom-up, as in Unity
		internal Color[] m_Pixels = new Color[0];
		internal int m_Width, m_Height;
		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }

		internal void Resize(int w, int h)
		{
			m_Width = w;
			m_Height = h;
			m_Pixels = new Color[w * h];
		}

		internal Color Pixel(int x, int y)
		{
			return m_Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		/// <summary>
		/// Both textureFormat and mipChain are ignored, so every texture keeps full Color pixels
		/// with alpha, whereas Unity stores the requested format and an RGB24 texture reads back
		/// alpha 1.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			Resize(width, height);
		}

		public Color GetPixel(int x, int y)
		{
			return Pixel(x, y);
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && x < m_Width && y >= 0 && y < m_Height)
				m_Pixels[y * m_Width + x] = color;
		}

		public void SetPixels(Color[] colors)
		{
			System.Array.Copy(colors, m_Pixels, m_Pixels.Length);
		}

		// pixels live on the host side already: nothing to upload
		public void Apply()
		{
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			Texture from = RenderTexture.active ?? Graphics.screen;
			for (int y = 0; y < (int)source.height; ++y)
				for (int x = 0; x < (int)source.width; ++x)
					SetPixel(destX + x, destY + y, from.Pixel((int)source.x + x, (int)source.y + y));
		}

		public byte[] EncodeToJPG(int quality = 75)
		{
			byte[] rgb = new byte[m_Width * m_Height * 3];
			for (int y = 0; y < m_Height; ++y)
				for (int x = 0; x < m_Width; ++x)
				{
					Color c = m_Pixels[(m_Height - 1 - y) * m_Width + x];
					int i = (y * m_Width + x) * 3;
					rgb[i] = Byte(c.r);
					rgb[i + 1] = Byte(c.g);
					rgb[i + 2] = Byte(c.b);
				}
			MemoryStream ms = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WriteJpg(rgb, m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, quality);
			return ms.ToArray();
		}

		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult img;
			try
			{
				img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (System.Exception)
			{
				return false;
			}
			Resize(img.Width, img.Height);
			for (int y = 0; y < m_Height; ++y)
				for (int x = 0; x < m_Width; ++x)
				{
					int i = ((m_Height - 1 - y) * m_Width + x) * 4;
					m_Pixels[y * m_Width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
				}
			return true;
		}

		static byte Byte(float v)
		{
			return (byte)Mathf.Clamp(Mathf.RoundToInt(v * 255f), 0, 255);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		static List<RenderTexture> s_Free = new List<RenderTexture>();

		public RenderTexture(int width, int height, int depth)
		{
			// The depth argument is ignored and no depth buffer exists, unlike Unity, where a
			// depth of 16 or 24 adds one.
			Resize(width, height);
		}

		public static RenderTexture GetTemporary(int width, int height)
		{
			RenderTexture rt = s_Free.Find(t => t.m_Width == width && t.m_Height == height);
			if (rt == null)
				return new RenderTexture(width, height, 0);
			s_Free.Remove(rt);
			return rt;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !s_Free.Contains(temp))
				s_Free.Add(temp);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		// in pixels, as Unity reports it
		public Vector2 pivot;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
		}
	}

	public static class Graphics
	{
		static RenderTexture s_Screen;
		static Texture s_Shown;

		// what the screen shows (Screen.width x Screen.height): the last picture blitted or rendered to it
		internal static RenderTexture screen
		{
			get
			{
				if (s_Screen == null || s_Screen.m_Width != Screen.width || s_Screen.m_Height != Screen.height)
					s_Screen = new RenderTexture(Screen.width, Screen.height, 0);
				Texture shown = s_Shown;
				s_Shown = null;
				Blit(shown, s_Screen);
				return s_Screen;
			}
		}

		// a camera showed the host's picture: copied to the screen only when someone reads it
		internal static void Show(Texture picture)
		{
			s_Shown = picture;
		}

		internal static void Reset()
		{
			s_Screen = null;
			s_Shown = null;
			RenderTexture.active = null;
		}

		public static void Blit(Texture source, RenderTexture dest)
		{
			if (dest == null)
				s_Shown = null;
			RenderTexture to = dest ?? screen;
			if (source == null || source.m_Width == 0 || source.m_Height == 0)
				return;
			if (source.m_Width == to.m_Width && source.m_Height == to.m_Height)
			{
				System.Array.Copy(source.m_Pixels, to.m_Pixels, to.m_Pixels.Length);
				return;
			}
			// A size change takes the nearest source pixel with no filtering, unlike Unity, which
			// samples by the source's filter mode (bilinear by default).
			for (int y = 0; y < to.m_Height; ++y)
				for (int x = 0; x < to.m_Width; ++x)
					to.m_Pixels[y * to.m_Width + x] = source.Pixel(x * source.m_Width / to.m_Width, y * source.m_Height / to.m_Height);
		}

		// shaders cannot run here: a material blit copies the picture as it is
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
			Blit(source, dest);
		}
	}
}
