using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Client of the game server at configuration.server. Every request carries the session and the
/// CSRF token of the host's configuration; the finished request goes to the callback, which may
/// be null.
/// </summary>
public class ARCameraNetwork : MonoBehaviour
{
	/// <summary>
	/// Answer of UploadFile: the server's JSON (link, thumb, page) and where the file now is.
	/// </summary>
	public class UploadFileRequest
	{
		public string mResult;
		public string mNewPath;
	}

	public bool HasLogin()
	{
		ARCameraConfiguration conf = Console.MainConsole.configuration;
		return conf != null && !string.IsNullOrEmpty(conf.sessionid);
	}

	/// <summary>
	/// Sends a score for a campaign key; the answer is the user's JSON with the updated custom2.
	/// </summary>
	public IEnumerator CampaignUpdate(string key, long value, Action<UnityWebRequest> callback)
	{
		return send(post("api/campaign/" + key, Encoding.UTF8.GetBytes("{\"value\":" + value + "}")), callback);
	}

	public IEnumerator GetRank(string key, Action<UnityWebRequest> callback)
	{
		return send(UnityWebRequest.Get(url("api/rank/" + key)), callback);
	}

	/// <summary>
	/// The user's posted objects, newest first, skipping offset and answering at most limit.
	/// </summary>
	public IEnumerator GetObjectsOfUser(int offset, int limit, ulong userId, Action<UnityWebRequest> callback)
	{
		return send(UnityWebRequest.Get(url("api/users/" + userId + "/objects?offset=" + offset + "&limit=" + limit)), callback);
	}

	public IEnumerator PostObject(string json, Action<UnityWebRequest> callback)
	{
		return send(post("api/objects", Encoding.UTF8.GetBytes(json)), callback);
	}

	public IEnumerator UserUpdateBaseInfo(string json, Action<UnityWebRequest> callback)
	{
		return send(post("api/users/me", Encoding.UTF8.GetBytes(json)), callback);
	}

	/// <summary>
	/// Moves the file to the transfer cache and uploads it. On failure the file is moved back and
	/// the callback gets null.
	/// </summary>
	public void UploadFile(string path, ulong userId, Action<UploadFileRequest> callback)
	{
		StartCoroutine(uploadFile(path, userId, callback));
	}

	IEnumerator uploadFile(string path, ulong userId, Action<UploadFileRequest> callback)
	{
		UploadFileRequest result = null;
		if (File.Exists(path))
		{
			string newPath = GlobalSettingsAr.CreateCachePath(path, false);
			Directory.CreateDirectory(Path.GetDirectoryName(newPath));
			File.Move(path, newPath);
			UnityWebRequest request = post("api/users/" + userId + "/files?name=" + Uri.EscapeDataString(Path.GetFileName(newPath)), File.ReadAllBytes(newPath));
			yield return start(request);
			if (!request.isError && request.responseCode / 100 == 2)
			{
				result = new UploadFileRequest();
				result.mResult = request.downloadHandler.text;
				result.mNewPath = newPath;
			}
			else
			{
				Debug.Log("UploadFile failed: " + (request.error ?? request.responseCode.ToString()));
				File.Move(newPath, path);
			}
			request.Dispose();
		}
		if (callback != null)
		{
			callback(result);
		}
	}

	IEnumerator send(UnityWebRequest request, Action<UnityWebRequest> callback)
	{
		yield return start(request);
		if (callback != null)
		{
			callback(request);
		}
		request.Dispose();
	}

	UnityWebRequest post(string path, byte[] body)
	{
		return new UnityWebRequest(url(path), "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(body));
	}

	AsyncOperation start(UnityWebRequest request)
	{
		ARCameraConfiguration conf = Console.MainConsole.configuration;
		request.SetRequestHeader("Cookie", "sessionid=" + conf.sessionid + "; csrftoken=" + conf.csrftoken);
		request.SetRequestHeader("X-CSRFToken", conf.csrftoken);
		return request.Send();
	}

	string url(string path)
	{
		return Console.MainConsole.configuration.server.TrimEnd('/') + "/" + path;
	}
}
