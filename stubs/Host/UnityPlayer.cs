// Stands in for the Unity player's Android side (com.unity3d.player.UnityPlayer) as the host app uses it.
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static readonly org.cocos2dx.lua.AppActivity currentActivity = new org.cocos2dx.lua.AppActivity();

		// Delivered at the next frame, like a message from the host's thread.
		public static void UnitySendMessage(string obj, string method, string arg)
		{
			Player.Post(() =>
			{
				GameObject go = GameObject.Find(obj);
				if (go == null)
				{
					Debug.Log("UnitySendMessage: no object " + obj);
				}
				else
				{
					go.SendMessage(method, arg);
				}
			});
		}
	}
}
