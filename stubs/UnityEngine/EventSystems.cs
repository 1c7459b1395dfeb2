// Stand-in for Unity's engine API: UnityEngine.EventSystems (pointer and drag handlers, PointerEventData, UIBehaviour).
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour { }

    public class PointerEventData
    {
        /// <summary>
        /// Ignores the event system; only position exists here, while Unity's PointerEventData also
        /// carries button and raycast data.
        /// </summary>
        public PointerEventData(EventSystem eventSystem = null) { }
        public Vector2 position { get; set; }
    }
}
