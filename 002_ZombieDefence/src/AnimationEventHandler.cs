using UnityEngine;
using UnityEngine.Events;
using System;

public interface IAnimationHandler 
{
	void OnAnimationFinish( string animation );
}

public class AnimationEventListener : MonoBehaviour 
{
	[Serializable]
	public class MyEvent : UnityEvent<string>
	{
	 
	}

	public MyEvent onAnimation;
	
	/// <summary>
	/// Private, so reached by message name, e.g. an animation event, and relays the string.
	/// </summary>
	void OnAnimationFinish (string name) 
	{
		if( onAnimation != null )
		{
			onAnimation.Invoke( name );
		}
	}

   
}
