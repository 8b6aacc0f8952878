/*
 * Fires m_OnHold once per frame while the pointer is held down on this object; releasing or
 * leaving it stops the repeats.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class RepeatButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	public UnityEvent m_OnHold;
	private bool m_IsPointerDown;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( m_IsPointerDown )
		{
			// There is no rate limit: a hold lasting 60 frames invokes the event 60 times.
			m_OnHold.Invoke();
		}
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		m_IsPointerDown = true;
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		m_IsPointerDown = false;
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		// Leaving the object ends the hold even if the pointer is still pressed.
		m_IsPointerDown = false;
	}
}
