/*
 * Back handler: restores normal time scale, hands control back to the Cocos side, and loads the
 * entry scene when another scene is active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackFromUnity : MonoBehaviour {

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void onBackPress()
	{
		Time.timeScale = 1;
		Console.MainConsole.BackToCocos ();
	   if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            SceneManager.LoadSceneAsync("EntryScene");
        }
	}
    
    public static void quitUnity(string result)
    {
    }
}
