// Stand-in for Unity's UnityEngine.EventSystems pointer interfaces; the stand-in player delivers the events.
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public GameObject pointerEnter;
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}
}
