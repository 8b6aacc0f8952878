/*
 * Swaps the Image's sprite between the sprite it had at Awake and the Button's pressed sprite, so
 * a button can be shown highlighted on demand, or from Start when HLDefault is set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button), typeof(Image))]
public class HighlightButton : MonoBehaviour 
{
	public bool HLDefault;

	private Sprite normal;
	private Sprite highlight;

	void Awake()
	{
		Image image = GetComponent<Image>();
		Button btn = GetComponent<Button>();
		normal = image.sprite;
		// The pressed sprite from the Button's sprite state doubles as the highlight look.
		highlight = btn.spriteState.pressedSprite;
	}

	// Use this for initialization
	void Start () 
	{
		if( HLDefault )
			SetHighlight();
	}
	
	public void SetHighlight()
	{
		if( highlight != null )
		{
			Image image = GetComponent<Image>();
			image.sprite = highlight;
		}
	}

	public void ResetHighlight()
	{
		// Both methods do nothing when the Button has no pressed sprite, so the Image keeps its
		// current sprite.
		if( highlight != null )
		{
			Image image = GetComponent<Image>();
			image.sprite = normal;
		}
	}
}
