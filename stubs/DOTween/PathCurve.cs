// Stand-in for DOTween's path (DOLocalPath's curve through waypoints) (DOTween is outside code, not available here).
using System;
using UnityEngine;

namespace DG.Tweening
{
    // A linear or Catmull-Rom curve from a start point through waypoints, walked by length.
    internal sealed class PathCurve
    {
        readonly Vector3[] points;
        readonly bool catmullRom;
        readonly float[] samples;   // curve parameter at each sample
        readonly float[] lengths;   // length from the start to each sample

        internal PathCurve(Vector3 start, Vector3[] waypoints, PathType type, int resolution)
        {
            points = new Vector3[waypoints.Length + 1];
            points[0] = start;
            Array.Copy(waypoints, 0, points, 1, waypoints.Length);
            catmullRom = type == PathType.CatmullRom;
            int segments = Math.Max(1, points.Length - 1);
            int perSegment = catmullRom ? Math.Max(1, resolution) * 10 : 1;
            int count = segments * perSegment + 1;
            samples = new float[count];
            lengths = new float[count];
            Vector3 last = Point(0f);
            for (int i = 1; i < count; i++)
            {
                samples[i] = (float)i / perSegment;
                Vector3 here = Point(samples[i]);
                lengths[i] = lengths[i - 1] + (here - last).magnitude;
                last = here;
            }
        }

        // The point a fraction p (0..1) of the way along the curve.
        internal Vector3 At(float p)
        {
            float total = lengths[lengths.Length - 1];
            if (total <= 0f)
            {
                return points[points.Length - 1];
            }
            float want = Mathf.Clamp(p, 0f, 1f) * total;
            int i = Array.BinarySearch(lengths, want);
            if (i >= 0)
            {
                return Point(samples[i]);
            }
            i = ~i;
            if (i >= lengths.Length)
            {
                return Point(samples[lengths.Length - 1]);
            }
            float span = lengths[i] - lengths[i - 1];
            float f = span > 0f ? (want - lengths[i - 1]) / span : 0f;
            return Point(samples[i - 1] + (samples[i] - samples[i - 1]) * f);
        }

        // u runs from 0 (start) to the number of segments (last waypoint).
        Vector3 Point(float u)
        {
            int last = points.Length - 1;
            if (last == 0)
            {
                return points[0];
            }
            int s = Math.Min((int)u, last - 1);
            float t = u - s;
            Vector3 p1 = points[s], p2 = points[s + 1];
            if (!catmullRom)
            {
                return ShortcutExtensions.Lerp(p1, p2, t);
            }
            Vector3 p0 = s > 0 ? points[s - 1] : p1;
            Vector3 p3 = s + 2 <= last ? points[s + 2] : p2;
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }
    }
}
