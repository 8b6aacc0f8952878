using UnityEngine;

/// <summary>
/// The bridge to the host app: each call goes to its activity class. Answers that the host gives
/// later arrive as messages to SolvaTia.MessageNative.
/// </summary>
public static class PlatformHelper
{
	private static PlatformAction m_PendingAction;
	private static PickImageCallback m_PickImageCallback;

	private static AndroidJavaClass Host()
	{
		return new AndroidJavaClass("org.cocos2dx.lua.AppActivity");
	}

	public static bool isNetworkConnect()
	{
		return Host().CallStatic<bool>("isNetworkConnect");
	}

	public static string GetCustom2()
	{
		return Host().CallStatic<string>("GetCustom2");
	}

	public static void SetCustom2(string custom2)
	{
		Host().CallStatic("SetCustom2", custom2);
	}

	public static void reportCustomEvent(string category, string action, string label)
	{
		Host().CallStatic("reportCustomEvent", category, action, label);
	}

	/// <summary>
	/// The host answers later: OnPaySuccess or OnPayFailed to the shown pay panel (UIPay), else
	/// PaySuccess or PayFailed to the game controller.
	/// </summary>
	public static void DoPay(int count, int channel)
	{
		Host().CallStatic("DoPay", count, channel);
	}

	public static void SaveToAlbumPhoto(string path)
	{
		Host().CallStatic("SaveToAlbumPhoto", path);
	}

	public static void SaveToAlbumVideo(string path)
	{
		Host().CallStatic("SaveToAlbumVideo", path);
	}

	/// <summary>
	/// msg is the host's message when the text holds a forbidden word, else empty.
	/// </summary>
	public static void CheckSensitiveWords(string text, ref string msg)
	{
		msg = Host().CallStatic<string>("CheckSensitiveWords", text);
	}

	public static void GetDefaultTitle(ref string title)
	{
		title = Host().CallStatic<string>("GetDefaultTitle");
	}

	public static void SharePhoto(string path, string title)
	{
		Host().CallStatic("SharePhoto", path, title);
	}

	public static void ShareVideo(string path, string title)
	{
		Host().CallStatic("ShareVideo", path, title);
	}

	public static string GetString(int id)
	{
		return Host().CallStatic<string>("GetString", id);
	}

	public static string GetCurPrototypeName()
	{
		return Host().CallStatic<string>("GetCurPrototypeName");
	}

	/// <summary>
	/// objJson is the object the server takes, built by the host from a PandoraObjUpload JSON.
	/// </summary>
	public static void CreatePandoraObj(string json, ref string objJson)
	{
		objJson = Host().CallStatic<string>("CreatePandoraObj", json);
	}

	public static void AddOpusNumber()
	{
		Host().CallStatic("AddOpusNumber");
	}

	public static string GetNickName()
	{
		return Host().CallStatic<string>("GetNickName");
	}

	public static void SetVideoClarity(string key)
	{
		Host().CallStatic("SetVideoClarity", key);
	}

	/// <summary>
	/// The picked image's path comes back later through MessageNative.OnPlatformResult.
	/// </summary>
	public static void pickImage(PickImageCallback callback)
	{
		m_PickImageCallback = callback;
		m_PendingAction = PlatformAction.PickImage;
		Host().CallStatic("pickImage");
	}

	/// <summary>
	/// Hands a host answer to whoever waits for the pending action; the action is then done.
	/// </summary>
	public static void OnPlatformResult(string resultData)
	{
		PlatformAction action = m_PendingAction;
		m_PendingAction = PlatformAction.None;
		if(action == PlatformAction.PickImage && m_PickImageCallback != null)
		{
			PickImageCallback callback = m_PickImageCallback;
			m_PickImageCallback = null;
			callback(resultData);
		}
	}

	public static long GetGold()
	{
		return Host().CallStatic<long>("GetGold");
	}

	public static void SetGold(long gold)
	{
		Host().CallStatic("SetGold", gold);
	}

	public static string GetPlayerData()
	{
		return Host().CallStatic<string>("GetPlayerData");
	}
}
