// Stand-in for Unity's 3D colliders, PhysicMaterial, Collision and RaycastHit (engine not available here).
namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float bounciness;
        public float dynamicFriction = 0.6f;

        public PhysicMaterial()
        {
        }

        public PhysicMaterial(string name)
        {
            this.name = name;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>
        /// This is a plain shared field here; in Unity, reading material gives the collider its own
        /// copy, and sharedMaterial holds the shared one.
        /// </summary>
        public PhysicMaterial material;
        internal int stamp;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        internal virtual bool WorldBox(out Vector3 min, out Vector3 max)
        {
            min = max = Vector3.zero;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // Axis-aligned world box: the box scaled by the lossy scale, turned by the world rotation and enclosed.
        internal override bool WorldBox(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Quaternion q = t.rotation;
            float x = q.x, y = q.y, z = q.z, w = q.w;
            float m00 = 1 - 2 * (y * y + z * z), m01 = 2 * (x * y - z * w), m02 = 2 * (x * z + y * w);
            float m10 = 2 * (x * y + z * w), m11 = 1 - 2 * (x * x + z * z), m12 = 2 * (y * z - x * w);
            float m20 = 2 * (x * z - y * w), m21 = 2 * (y * z + x * w), m22 = 1 - 2 * (x * x + y * y);
            float cx = center.x * s.x, cy = center.y * s.y, cz = center.z * s.z;
            float ex = Mathf.Abs(size.x * s.x) * 0.5f, ey = Mathf.Abs(size.y * s.y) * 0.5f, ez = Mathf.Abs(size.z * s.z) * 0.5f;
            Vector3 p = t.position;
            Vector3 c = new Vector3(p.x + m00 * cx + m01 * cy + m02 * cz, p.y + m10 * cx + m11 * cy + m12 * cz, p.z + m20 * cx + m21 * cy + m22 * cz);
            Vector3 e = new Vector3(Mathf.Abs(m00) * ex + Mathf.Abs(m01) * ey + Mathf.Abs(m02) * ez,
                Mathf.Abs(m10) * ex + Mathf.Abs(m11) * ey + Mathf.Abs(m12) * ez,
                Mathf.Abs(m20) * ex + Mathf.Abs(m21) * ey + Mathf.Abs(m22) * ez);
            min = c - e;
            max = c + e;
            return true;
        }
    }

    public class Collision
    {
        public Collision(Collider collider, Rigidbody rigidbody)
        {
            this.collider = collider;
            this.rigidbody = rigidbody;
        }

        public Collider collider { get; private set; }
        public Rigidbody rigidbody { get; private set; }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
