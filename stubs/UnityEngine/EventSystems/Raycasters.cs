// Stand-in for Unity's EventSystem, BaseRaycaster and Physics2DRaycaster (engine not available here).
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public int pixelDragThreshold = 10;

        protected override void OnEnable()
        {
            current = this;
        }

        protected override void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public virtual Camera eventCamera
        {
            get
            {
                Camera own = GetComponent<Camera>();
                return own != null ? own : Camera.main;
            }
        }
    }

    // Lets touches reach world objects through their Collider2D while it is enabled on an active object.
    public class Physics2DRaycaster : BaseRaycaster
    {
        // The first enabled raycaster on an active object, or null when touches cannot reach the world.
        internal static Physics2DRaycaster Active()
        {
            foreach (Physics2DRaycaster r in Host.AllComponents<Physics2DRaycaster>())
            {
                if (r != null && r.isActiveAndEnabled)
                {
                    return r;
                }
            }
            return null;
        }
    }
}
