// Stand-in for UnityEngine.EventSystems: the current event system, pointer event data, raycast results and
// the pointer handler interfaces through which UI components receive presses and clicks.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
    }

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

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem; }

        internal EventSystem currentInputModule { get; }
        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerPress { get; set; }
        public GameObject pointerEnter { get; set; }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public float distance { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        // The UI object under the pointer, as the host reports it
        public GameObject pointerTarget { get; set; }

        private void OnEnable()
        {
            current = this;
        }

        public bool IsPointerOverGameObject() { return pointerTarget != null && pointerTarget.activeInHierarchy; }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            if (IsPointerOverGameObject())
            {
                raycastResults.Add(new RaycastResult { gameObject = pointerTarget });
            }
        }
    }
}
