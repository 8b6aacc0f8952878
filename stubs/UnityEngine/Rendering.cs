// Unity engine stand-in: cameras (render step with OnRenderImage/OnPostRender, WorldToScreenPoint), materials, renderers, Handheld movies.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// Host side: the picture the device camera delivers; every camera renders it (black when null).
		public static Texture hostPicture;
		public float fieldOfView = 60f, depth;
		public RenderTexture targetTexture;
		/// <summary>
		/// Starts as the identity, unlike Unity, where it is the perspective matrix built from
		/// fieldOfView; WorldToScreenPoint here ignores it and projects from fieldOfView and the
		/// Screen size.
		/// </summary>
		public Matrix4x4 projectionMatrix = Matrix4x4.identity;

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z, w = h * Screen.width / Screen.height;
			return new Vector3((p.x / w + 1f) * 0.5f * Screen.width, (p.y / h + 1f) * 0.5f * Screen.height, p.z);
		}

		internal static void Render()
		{
			List<Camera> cams = new List<Camera>(Object.FindObjectsOfType<Camera>()).FindAll(c => c.isActiveAndEnabled);
			cams.Sort((a, b) => a.depth.CompareTo(b.depth));
			foreach (Camera cam in cams)
			{
				Texture output = hostPicture ?? Black();
				bool temp = false;
				foreach (MonoBehaviour mb in Scripts(cam, "OnRenderImage"))
				{
					RenderTexture src = temp ? (RenderTexture)output : Temp(output.width, output.height);
					if (!temp)
						Graphics.Blit(output, src);
					RenderTexture dst = Temp(src.width, src.height);
					Player.Call(mb, Player.Methods(mb.GetType(), "OnRenderImage")[0], new object[] { src, dst });
					RenderTexture.ReleaseTemporary(src);
					output = dst;
					temp = true;
				}
				if (cam.targetTexture != null || temp)
					Graphics.Blit(output, cam.targetTexture);
				else
					Graphics.Show(output);
				if (temp)
					RenderTexture.ReleaseTemporary((RenderTexture)output);
				// OnPostRender may be a coroutine (Player.Call starts it)
				foreach (MonoBehaviour mb in Scripts(cam, "OnPostRender"))
					Player.Call(mb, Player.Methods(mb.GetType(), "OnPostRender")[0], null);
			}
		}

		static Texture2D s_Black;

		static Texture Black()
		{
			return s_Black ?? (s_Black = new Texture2D(1, 1));
		}

		static RenderTexture Temp(int w, int h)
		{
			RenderTexture rt = RenderTexture.GetTemporary(w, h);
			System.Array.Clear(rt.m_Pixels, 0, rt.m_Pixels.Length);
			return rt;
		}

		static List<MonoBehaviour> Scripts(Camera cam, string method)
		{
			return new List<MonoBehaviour>(cam.GetComponents<MonoBehaviour>()).FindAll(mb => mb.isActiveAndEnabled && Player.Methods(mb.GetType(), method).Length > 0);
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			// Any name gives a new shader, unlike Unity, where a shader that cannot be found gives
			// null.
			return new Shader { name = name };
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public int renderQueue = 2000;

		public Material(Shader shader)
		{
			this.shader = shader;
		}
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
	}

	public class Projector : Behaviour
	{
		public Material material;
	}

	public enum FullScreenMovieControlMode { CancelOnInput = 2 }

	public static class Handheld
	{
		// Host side (read): the movies the device was asked to play, in order.
		public static List<string> playedMovies = new List<string>();

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			playedMovies.Add(path);
			Debug.Log("Handheld plays full screen movie " + path);
			return true;
		}
	}
}
