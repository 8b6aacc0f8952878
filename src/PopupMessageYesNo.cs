/*
 * Yes/no popup that records which button was pressed, then plays a closing animation. Only when
 * that animation reports its end does it run the sure or cancel handler, then the close handler,
 * then destroy itself. The flags are set before the animation starts, so the choice is kept until
 * that callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupMessageYesNo : MonoBehaviour 
{
	private const string ANIMATION_OUT = "MessagePopOut";

	public Text message;

	public delegate void OnMessageEvent();
	public OnMessageEvent OnCloseHandler;
	public OnMessageEvent OnSureHandler;
	public OnMessageEvent OnCancelHandler;

	protected bool mbSure;
	protected bool mbCancel;

	// Use this for initialization
	void Start () 
	{
		mbSure = false;
		mbCancel = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void OnClose()
	{
		// Turning off interaction blocks further clicks while the out animation plays, so one
		// press cannot start the close twice.
		GetComponent<CanvasGroup>().interactable = false;
		GetComponent<Animator>().Play(ANIMATION_OUT);
	}

	public void OnSure()
	{
		mbSure = true;
		OnClose();
	}

	public void OnCancel()
	{
		mbCancel = true;
		OnClose();
	}

	public void OnAnimationFinish( string animation )
	{
		// Other animations finishing on this object are ignored.
		if( animation == ANIMATION_OUT )
		{
			// message closed
			if( mbSure )
			{
				// if button sure pressed
				if( OnSureHandler != null )
					OnSureHandler();
			}
			else if( mbCancel )
			{
				if( OnCancelHandler != null )
					OnCancelHandler();
			}

			// The close handler runs after the sure or cancel handler, and it also runs when the
			// popup was closed with neither button.
			if( OnCloseHandler != null )
				OnCloseHandler();
			gameObject.SetActive(false);
			// Detaching removes the popup from its parent at once, since Destroy only takes effect
			// at the end of the frame.
			gameObject.transform.parent = null;
			Destroy(gameObject);
		}
	}
	
	public void SetText( string text )
	{
		message.text = text;
	}
}
