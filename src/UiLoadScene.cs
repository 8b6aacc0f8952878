/*
 * Scene-loading screen. At Start it finds MainConsole on the global object and hides the input,
 * enter button and failure tip. It passes any non-empty typed name to MainConsole.LoadScene, and
 * OnLoadFailed shows the back button and failure tip.
 */
using UnityEngine;
using UnityEngine.UI;
using Console;
using Trackable;
using LitJson;

public class UiLoadScene : MonoBehaviour 
{
	public Button back;
	public InputField sceneInput;
	public Button enter;
	public Text failedTip;

	private MainConsole mainConsole;

	// Use this for initialization
	void Start () 
	{
		mainConsole = GameObject.Find(GlobalSettingsAr.GLOBAL_OBJ).GetComponent<MainConsole>();
		sceneInput.gameObject.SetActive( false );
		enter.gameObject.SetActive( false );
		failedTip.gameObject.SetActive( false );
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void OnLoadScene()
	{
		// An empty field does nothing, so no load is attempted without a name.
		if (!string.IsNullOrEmpty(sceneInput.text))
			mainConsole.LoadScene( sceneInput.text );
	}

	public void OnLoadFailed()
	{
		// Unity's object truth test skips references that are unassigned or destroyed.
		if( back )
			back.gameObject.SetActive( true );
		if( failedTip )
			failedTip.gameObject.SetActive( true );

	}
}
