// Stand-in for Path Magic's PathMagicAnimator: moves its transform round the scene-given waypoints while playing.
using UnityEngine;

namespace Jacovone
{
    public class PathMagicAnimator : MonoBehaviour
    {
        public Vector3[] waypoints = new Vector3[0]; // points in the parent's space (local positions)
        public float velocity = 1f;                  // units a second along the path
        public bool loop = true;                     // loops round, closing last -> first; otherwise stops at the end
        public bool orientToPath = true;             // faces the direction of travel
        public float distance;                       // how far along the path it stands (the host may set a start offset)

        public bool IsPlaying { get; private set; }

        public void Play()
        {
            IsPlaying = true;
        }

        public void Pause()
        {
            IsPlaying = false;
        }

        private void Start()
        {
            Place();
        }

        private void Update()
        {
            if (!IsPlaying)
            {
                return;
            }
            distance += velocity * Time.deltaTime;
            float length = Length();
            if (loop && length > 0f)
            {
                distance = Mathf.Repeat(distance, length);
            }
            else if (!loop && distance >= length)
            {
                distance = length;
                IsPlaying = false;
            }
            Place();
        }

        private int Segments()
        {
            if (waypoints == null || waypoints.Length < 2)
            {
                return 0;
            }
            return loop ? waypoints.Length : waypoints.Length - 1;
        }

        private float Length()
        {
            float length = 0f;
            for (int i = 0; i < Segments(); i++)
            {
                length += Vector3.Distance(waypoints[i], waypoints[(i + 1) % waypoints.Length]);
            }
            return length;
        }

        private void Place()
        {
            float length = Length();
            if (length <= 0f)
            {
                return;
            }
            float d = loop ? Mathf.Repeat(distance, length) : Mathf.Clamp(distance, 0f, length);
            for (int i = 0; i < Segments(); i++)
            {
                Vector3 a = waypoints[i];
                Vector3 b = waypoints[(i + 1) % waypoints.Length];
                float step = Vector3.Distance(a, b);
                if (d <= step || i == Segments() - 1)
                {
                    transform.localPosition = step > 0f ? Vector3.Lerp(a, b, d / step) : a;
                    if (orientToPath && step > 0f)
                    {
                        transform.localRotation = Quaternion.LookRotation(b - a);
                    }
                    return;
                }
                d -= step;
            }
        }
    }
}
