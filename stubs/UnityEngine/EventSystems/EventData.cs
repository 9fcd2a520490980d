// Stand-in for Unity's event data classes and RaycastResult (engine not available here).
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
        protected bool m_Used;

        public virtual bool used
        {
            get { return m_Used; }
        }

        public virtual void Use()
        {
            m_Used = true;
        }

        public virtual void Reset()
        {
            m_Used = false;
        }
    }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem system;

        public BaseEventData(EventSystem eventSystem)
        {
            system = eventSystem;
        }

        public EventSystem eventSystem
        {
            get { return system; }
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance;
        public Vector3 worldPosition;
        public Vector2 screenPosition;

        public bool isValid
        {
            get { return module != null && gameObject != null; }
        }

        public override string ToString()
        {
            // This stub gives only the object's name and world position, or "(none)" when there is
            // no object, unlike Unity, which lists the result's fields.
            return gameObject != null ? gameObject.name + " at " + worldPosition : "(none)";
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            eligibleForClick = false;
            pointerId = -1;
        }

        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
        public int clickCount { get; set; }

        public bool IsPointerMoving()
        {
            return delta.sqrMagnitude > 0f;
        }

        public override string ToString()
        {
            // This stub gives a one-line summary of a few fields, unlike Unity, which prints a
            // longer, multi-line listing of the event's state.
            return "position " + position + ", press " + pressPosition + ", delta " + delta + ", dragging " + dragging
                + ", pointerPress " + (pointerPress != null ? pointerPress.name : "null")
                + ", pointerDrag " + (pointerDrag != null ? pointerDrag.name : "null");
        }
    }
}
