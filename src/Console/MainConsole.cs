using UnityEngine;
using UnityEngine.SceneManagement;

namespace Console
{
	/// <summary>
	/// Joins the player to the host app: takes the configuration and data at start, loads scenes by
	/// name and hands the result back when leaving.
	/// </summary>
	public class MainConsole : MonoBehaviour
	{
		private static readonly string HOST_CLASS = "org.cocos2dx.lua.AppActivity";

		public static string CachePath;
		public static ARCameraConfiguration configuration;

		private void Awake()
		{
			AndroidJavaClass host = new AndroidJavaClass(HOST_CLASS);
			configuration = JsonUtility.FromJson<ARCameraConfiguration>(host.CallStatic<string>("GetConfiguration"));
			GlobalData.data = host.CallStatic<string>("GetData");
		}

		public static void BackToCocos()
		{
			new AndroidJavaClass(HOST_CLASS).CallStatic("BackToCocos", GlobalData.result);
		}

		/// <summary>
		/// A name that is not a scene of the build shows the failure tip of the load screen.
		/// </summary>
		public void LoadScene(string sceneName)
		{
			if(Application.CanStreamedLevelBeLoaded(sceneName))
			{
				SceneManager.LoadScene(sceneName);
			}
			else
			{
				Debug.LogWarning("Not a scene of the build: " + sceneName);
				foreach(UiLoadScene ui in FindObjectsOfType<UiLoadScene>())
				{
					ui.OnLoadFailed();
				}
			}
		}
	}
}
