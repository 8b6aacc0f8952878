/*
 * Passes the string from an animation's OnAnimationFinish message to every listener wired to
 * onAnimation.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public class AnimationEventListener : MonoBehaviour 
{
	[Serializable]
	public class MyEvent : UnityEvent<string>
	{
	 
	}

	public MyEvent onAnimation;
	
	void OnAnimationFinish (string name) 
	{
		if( onAnimation != null )
		{
			onAnimation.Invoke( name );
		}
	}

   
}
