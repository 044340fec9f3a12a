// Stands in for UnityEngine.EventSystems: the pointer handler interfaces and PointerEventData.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class EventSystem : Behaviour { }

    public class PointerEventData
    {
        public Vector2 position;
        /// <summary>
        /// The eventSystem argument is ignored here, while Unity's constructor keeps it on the base
        /// event data.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }
}
