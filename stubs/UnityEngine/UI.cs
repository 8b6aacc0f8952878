// Unity engine stand-in: the UI components the scripts use (UnityEngine.UI, CanvasGroup, Canvas); they hold state, the host reads it.
using UnityEngine.Events;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public struct SpriteState
	{
		public Sprite pressedSprite;
	}

	public class Selectable : Behaviour
	{
		public SpriteState spriteState;
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	public class GridLayoutGroup : Behaviour
	{
		public Vector2 cellSize = new Vector2(100, 100), spacing;
	}
}
