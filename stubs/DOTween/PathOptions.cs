// Stand-in for DOTween's DG.Tweening.Plugins.Options (DOTween is outside code, not available here).
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    // Settings of a path tween: its kind and where the target looks (lookAhead 0 = no look-at).
    public struct PathOptions
    {
        public PathType pathType;
        public PathMode mode;
        public float lookAhead;
        public Vector3 forward;
    }
}
