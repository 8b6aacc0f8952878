using UnityEngine;

public class UiBase : MonoBehaviour 
{
	/// <summary>
	/// Anyone may set the screen to return to; only subclasses read it.
	/// </summary>
	public UiBase BackUi { protected get; set; }

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
