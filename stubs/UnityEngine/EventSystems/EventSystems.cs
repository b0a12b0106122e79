// Stand-in for Unity's UnityEngine.EventSystems drag interfaces, PointerEventData and RaycastResult (engine not
// available here). The host builds a PointerEventData and calls the handlers.
namespace UnityEngine.EventSystems {
    public interface IEventSystemHandler { }

    public interface IBeginDragHandler : IEventSystemHandler {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler {
        void OnEndDrag(PointerEventData eventData);
    }

    public struct RaycastResult {
        public Vector2 screenPosition;
    }

    public class PointerEventData {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }
}
