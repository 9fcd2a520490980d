// Stand-in for Unity's Camera and Ray (engine not available here): a perspective camera looking along its forward.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        /// <summary>
        /// Read-only here and always the screen's width over height, while Unity's Camera.aspect
        /// can also be set.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        // The first enabled camera tagged MainCamera on an active object.
        public static Camera main
        {
            get
            {
                foreach (Component c in Host.components)
                {
                    Camera cam = c as Camera;
                    if (cam != null && !cam.destroyed && cam.enabled && cam.go.activeInHierarchy && cam.go.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        private float TanHalf
        {
            get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); }
        }

        // z of the result is the depth along the camera's forward.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float h = local.z * TanHalf;
            float ndcX = local.x / (h * aspect);
            float ndcY = local.y / h;
            return new Vector3((ndcX + 1f) * 0.5f * Screen.width, (ndcY + 1f) * 0.5f * Screen.height, local.z);
        }

        // z of the input is the distance along the camera's forward.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Transform t = transform;
            float h = position.z * TanHalf;
            float ndcX = position.x / Screen.width * 2f - 1f;
            float ndcY = position.y / Screen.height * 2f - 1f;
            Vector3 local = new Vector3(ndcX * h * aspect, ndcY * h, position.z);
            return t.position + t.rotation * local;
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f + nearClipPlane));
            return new Ray(near, far - near);
        }
    }

    public struct Ray
    {
        private Vector3 rayOrigin;
        private Vector3 rayDirection;

        public Ray(Vector3 origin, Vector3 direction)
        {
            rayOrigin = origin;
            rayDirection = direction.normalized;
        }

        public Vector3 origin
        {
            get { return rayOrigin; }
            set { rayOrigin = value; }
        }

        public Vector3 direction
        {
            get { return rayDirection; }
            set { rayDirection = value.normalized; }
        }

        public Vector3 GetPoint(float distance)
        {
            return rayOrigin + rayDirection * distance;
        }

        public override string ToString()
        {
            return "Origin: " + rayOrigin + ", Dir: " + rayDirection;
        }
    }
}
