/*
 * Serializable holder for connection, session, video, user and start-lock settings.
 */
using UnityEngine;

[System.Serializable]
public class ARCameraConfiguration {	
	public string server;
	public string sessionid;
	public string csrftoken;
	public string video;

	public ulong userId;

	public bool lockAtStart;

}
