/*
 * Single-button message popup. OnClose blocks input and plays the out animation, and when that
 * animation ends, OnAnimationFinish runs the close handler and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class PopupYesMessage : MonoBehaviour, IAnimationHandler
{
	private const string ANIMATION_OUT = "MessagePopOut";
	
	public Text message;

	public delegate void OnMessageEvent();
	public OnMessageEvent OnCloseHandler;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void OnClose()
	{
		GetComponent<CanvasGroup>().interactable = false;
		GetComponent<Animator>().Play(ANIMATION_OUT);
	}

	public void OnAnimationFinish( string animation )
	{
		// Only the end of MessagePopOut closes the popup; other animation names are ignored.
		if( animation == ANIMATION_OUT )
		{
			if( OnCloseHandler != null )
				OnCloseHandler();
			gameObject.SetActive(false);
			// Detaching takes the popup out of its parent now, before the deferred Destroy runs.
			gameObject.transform.parent = null;
			Destroy( gameObject );
		}
	}

	public void SetText( string text )
	{
		message.text = text;
	}
}
