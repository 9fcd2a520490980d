// Stand-in for Unity's Input and KeyCode, with the host's side: the finger gestures and key presses it plays (engine not available here).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        private static HashSet<KeyCode> pressed = new HashSet<KeyCode>();   // queued by the host for the next frame
        private static HashSet<KeyCode> down = new HashSet<KeyCode>();      // went down this frame

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        // A gesture or key press is still waiting or running; the host steps frames until this is false.
        public static bool Busy
        {
            get { return Finger.Busy || pressed.Count > 0; }
        }

        public static void Tap(GameObject target)
        {
            Finger.Tap(target);
        }

        public static void Drag(GameObject obj, GameObject target, float seconds = 0.5f)
        {
            Finger.Drag(obj, target, seconds);
        }

        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        // Called by Host.Step before Update.
        public static void Step()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
            Finger.Step();
        }

        public static void ResetState()
        {
            pressed.Clear();
            down.Clear();
            Finger.Reset();
        }
    }
}
