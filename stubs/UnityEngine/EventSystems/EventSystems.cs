// Stand-in for UnityEngine.EventSystems: pointer events are plain data here.
namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
    }
    public interface IEventSystemHandler { }
}

namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public partial class EventTrigger : MonoBehaviour { }
}
