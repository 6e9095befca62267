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

        private PointerEventData m_Press;

        // The host's click on a UI object: down, up and click reach the first handler of each on it or its parents
        public void Click(GameObject target)
        {
            PointerDown(target);
            PointerUp();
        }

        // The host's press held on a UI object until PointerUp
        public void PointerDown(GameObject target)
        {
            pointerTarget = target;
            m_Press = new PointerEventData(this) { position = Input.mousePosition, pressPosition = Input.mousePosition, pointerEnter = target };
            GameObject down = Execute<IPointerDownHandler>(target, h => h.OnPointerDown(m_Press));
            m_Press.pointerPress = down ?? Handler<IPointerClickHandler>(target);
        }

        public void PointerUp()
        {
            PointerEventData data = m_Press;
            m_Press = null;
            if (data != null && data.pointerPress != null)
            {
                Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
                // Unity sends the click only if the release lands over the same click handler that
                // was pressed, whereas this stub sends it whenever the press found a handler,
                // whatever is under the pointer at release.
                Execute<IPointerClickHandler>(data.pointerPress, h => h.OnPointerClick(data));
            }
        }

        private static GameObject Handler<T>(GameObject target)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                foreach (T handler in t.GetComponents<T>())
                {
                    if (!(handler is Behaviour behaviour) || behaviour.isActiveAndEnabled)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        private static GameObject Execute<T>(GameObject target, System.Action<T> call)
        {
            GameObject handlerObject = Handler<T>(target);
            if (handlerObject != null)
            {
                foreach (T handler in handlerObject.GetComponents<T>())
                {
                    call(handler);
                }
            }
            return handlerObject;
        }

        /// <summary>
        /// Unity asks every active raycaster and sorts the hits by distance, whereas this stub adds
        /// at most one result: the host's pointerTarget, with distance left at zero.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            if (IsPointerOverGameObject())
            {
                raycastResults.Add(new RaycastResult { gameObject = pointerTarget });
            }
        }
    }
}
