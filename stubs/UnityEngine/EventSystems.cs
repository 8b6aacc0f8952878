// Unity engine stand-in: the pointer events of UnityEngine.EventSystems that the host delivers to UI scripts.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public class EventSystem : MonoBehaviour
	{
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem)
		{
		}
	}
}
