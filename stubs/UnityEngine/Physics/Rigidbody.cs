// Stand-in for Unity's Rigidbody and ForceMode (engine not available here); moved by Physics.Simulate.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public bool detectCollisions = true;
        public float mass = 1f;

        internal Vector3 pendingForce;      // applied over the next step (times its length)
        internal Vector3 pendingChange;     // added to velocity at the next step
        internal readonly List<int> boxes = new List<int>();
        internal int stamp;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: pendingForce = pendingForce + force / m; break;
                case ForceMode.Acceleration: pendingForce = pendingForce + force; break;
                case ForceMode.Impulse: pendingChange = pendingChange + force / m; break;
                default: pendingChange = pendingChange + force; break;
            }
        }
    }
}
