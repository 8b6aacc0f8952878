/*
 * Test screen that sends three fixed requests through the ARCameraNetwork taken from the
 * UnityScene component on the global object, then logs either the request error or the response
 * text. Each request runs as a coroutine on this component. Every request method returns at once
 * when Start found no global object.
 */
using UnityEngine;
using UnityEngine.UI;
using Console;
using Trackable;
using LitJson;

public class UiNetworkTest : MonoBehaviour 
{
	ARCameraNetwork network;

	public Button login;

	// Use this for initialization
	void Start () 
	{
		if (login != null)
		{
			// The login button starts hidden, and nothing in this class shows it again.
			login.gameObject.SetActive(false);
		}

		GameObject globalObj = GameObject.Find(GlobalSettingsAr.GLOBAL_OBJ);
		if (globalObj)
		{
			// network stays null when the global object is missing, which is what the null checks
			// below rely on.
			network = globalObj.GetComponent<UnityScene>().network;
		}


	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void RequestGetObjects()
	{
		if (network == null)
		{
			return;
		}

		// The numeric arguments are passed exactly as written; the callback only logs and keeps
		// nothing.
		StartCoroutine(network.GetObjectsOfUser(0, 1, 53, delegate(UnityEngine.Networking.UnityWebRequest request) {
			if (request.isError) 
			{
				Debug.Log (request.error);
			} else 
			{
				// On success, the raw body text is logged without being parsed.
				Debug.Log (request.downloadHandler.text);
			}
		}));
	}

	public void RequestPostObj()
	{
		if (network == null)
		{
			return;
		}

		// The body is a literal JSON string passed to PostObject unchanged, with no serialization
		// step.
		var str =  " { \"id\":1, \"prototype\":57,\"price_current\":0,\"protofrom\":780,\"name\":\"photo\",\"topic\":\"0\",\"coordinates\":[121.392561,31.168896],\"description\":\"VuforiaUnityTest\", \"link\":\"http://files.example/pandora/53/sdcard/Pandora/cache/FileTrans/53/416088c16.png\",\"position\":0,\"scale\":1.0,\"custom\":{\"entityData\":[ {\"type\":\"comphoto\", \"filename\":\"http://files.example/pandora/53/sdcard/Pandora/cache/FileTrans/53/416088c16.png\",\"thumbpath\":\"http://files.example/pandora/53/sdcard/Pandora/cache/FileTrans/53/416088c16.png?x-oss-process=style/thumb\",\"pagepath\":\"http://files.example/pandora/53/sdcard/Pandora/cache/FileTrans/53/416088c16.png\"}],\"opusAvatarBg\":\"\"}}";
		StartCoroutine(network.PostObject(str, delegate(UnityEngine.Networking.UnityWebRequest request) {
			
			if( request.isError) 
			{
				Debug.Log(request.error);
			} else 
			{
				Debug.Log(request.downloadHandler.text);
			}


		}));
	}
    
	/// <summary>
	/// Despite its name, this sends a base-info update with a fixed nickname and logs the reply,
	/// rather than fetching user data.
	/// </summary>
	public void GetUserData()
	{
		if (network == null)
		{
			return;
		}

		string str = "{\"nickname\" : \"demo_Unity\"}";
		// Like the other requests, the result is only written to the log.
		StartCoroutine(network.UserUpdateBaseInfo(str, delegate(UnityEngine.Networking.UnityWebRequest request) {
			if( request.isError) 
			{
				Debug.Log(request.error);
			} else 
			{
				Debug.Log(request.downloadHandler.text);
			}
		}));
	}
}
