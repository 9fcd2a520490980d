// Stand-in for the touch side of Unity's input module: runs the host's tap and drag gestures frame by frame (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    internal static class Finger
    {
        private const float Gain = 0.25f;        // share of the remaining gap the finger covers each frame
        private const float MaxSpeed = 3f;       // times the average speed the whole move would need
        private const int StillFrames = 10;      // the finger rests on the target before it lifts

        private static readonly Queue<IEnumerator> queue = new Queue<IEnumerator>();
        private static IEnumerator running;

        public static bool Busy
        {
            get { return running != null || queue.Count > 0; }
        }

        public static void Tap(GameObject target)
        {
            queue.Enqueue(TapGesture(target));
        }

        public static void Drag(GameObject obj, GameObject target, float seconds)
        {
            queue.Enqueue(DragGesture(obj, target, seconds));
        }

        public static void Reset()
        {
            queue.Clear();
            running = null;
        }

        // One frame of the running gesture; the next queued one starts on the following frame.
        public static void Step()
        {
            if (running == null)
            {
                if (queue.Count == 0)
                {
                    return;
                }
                running = queue.Dequeue();
            }
            IEnumerator gesture = running;
            bool more;
            try
            {
                more = gesture.MoveNext();
            }
            catch (Exception e)
            {
                Host.Exception(e);
                more = false;
            }
            if (!more && running == gesture)
            {
                running = null;
            }
        }

        private static IEnumerator TapGesture(GameObject target)
        {
            PointerEventData data = Press(target);
            if (data == null)
            {
                yield break;
            }
            yield return null;
            Release(data, data.pointerPressRaycast.gameObject);
        }

        private static IEnumerator DragGesture(GameObject obj, GameObject target, float seconds)
        {
            PointerEventData data = Press(obj);
            if (data == null)
            {
                yield break;
            }
            bool hadDrag = data.pointerDrag != null;
            int frames = Math.Max(1, (int)Math.Round(seconds * 60f));
            GameObject anchor = null;
            Vector2 fingerAnchor = Vector2.zero;
            Vector2 dragAnchor = Vector2.zero;
            float cap = 0f;
            bool ended = false;
            for (int i = 0; i < frames && !ended; i++)
            {
                yield return null;
                GameObject dragged = data.pointerDrag;
                if (target == null || !target.activeInHierarchy || (hadDrag && (dragged == null || !dragged.activeInHierarchy)))
                {
                    ended = true;
                    break;
                }
                Vector2 finger = data.position;
                Vector2 goal = ScreenPoint(target);
                Vector2 carried = dragged != null ? ScreenPoint(dragged, false) : finger;
                // Whenever the finger gets something new to carry, the steering starts again from here.
                if (i == 0 || !ReferenceEquals(dragged, anchor))
                {
                    anchor = dragged;
                    fingerAnchor = finger;
                    dragAnchor = dragged != null ? carried : finger;
                    cap = Math.Max(Screen.height * 0.01f, MaxSpeed * (goal - dragAnchor).magnitude / (frames - i));
                }
                // Something that has moved since it was picked up is carried by the finger: steer it onto the
                // target by where it is. Something fixed is not: steer the finger as if it were carried.
                Vector2 moved = finger - fingerAnchor;
                Vector2 followed = carried - dragAnchor;
                bool follows = dragged != null && followed.magnitude > Math.Max(Screen.height * 0.01f, 0.2f * moved.magnitude);
                Vector2 gap = follows ? goal - carried : goal - dragAnchor - moved;
                Vector2 step = gap * Gain;
                if (step.magnitude > cap)
                {
                    step = step * (cap / step.magnitude);
                }
                Move(data, finger + step);
            }
            for (int i = 0; i < StillFrames && !ended; i++)
            {
                yield return null;
                data.delta = Vector2.zero;
                if (hadDrag && (data.pointerDrag == null || !data.pointerDrag.activeInHierarchy))
                {
                    break;
                }
            }
            Release(data, target);
        }

        private static PointerEventData Press(GameObject obj)
        {
            Vector2 screen;
            Vector3 world;
            BaseRaycaster module;
            if (!Reach(obj, out screen, out world, out module))
            {
                Host.Print("[touch] nothing at " + PathOf(obj));
                return null;
            }
            // Unity raycasts at the touch point to find what is pressed; here the given object is
            // pressed unless a UI object found by Cover holds that point.
            GameObject cover = Cover(obj, screen);
            if (cover != null)
            {
                Host.Print("[touch] " + PathOf(obj) + " is covered by " + PathOf(cover));
                obj = cover;
                world = cover.transform.position;
                module = null;
            }
            // No pointer enter or exit events are sent at any point of a gesture, unlike Unity's
            // touch handling.
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.pointerId = 0;
            data.position = screen;
            data.pressPosition = screen;
            data.delta = Vector2.zero;
            data.eligibleForClick = true;
            data.clickCount = 0;
            RaycastResult hit = new RaycastResult();
            hit.gameObject = obj;
            hit.module = module;
            hit.worldPosition = world;
            hit.screenPosition = screen;
            Camera cam = Camera.main;
            hit.distance = cam != null ? Vector3.Distance(cam.transform.position, world) : 0f;
            data.pointerPressRaycast = hit;
            data.pointerCurrentRaycast = hit;
            data.rawPointerPress = obj;
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(obj, data, ExecuteEvents.pointerDownHandler);
            if (pressed == null)
            {
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(obj);
            }
            data.pointerPress = pressed;
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(obj);
            if (data.pointerDrag != null)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
            }
            return data;
        }

        private static void Move(PointerEventData data, Vector2 to)
        {
            to = new Vector2(Mathf.Clamp(to.x, 0f, Screen.width), Mathf.Clamp(to.y, 0f, Screen.height));
            data.delta = to - data.position;
            data.position = to;
            if (data.pointerDrag == null)
            {
                return;
            }
            float threshold = EventSystem.current != null ? EventSystem.current.pixelDragThreshold : 10f;
            // The pixel threshold always applies here, whereas Unity skips it when an
            // initialize-potential-drag handler clears useDragThreshold, as ScrollRect does.
            if (!data.dragging && (data.position - data.pressPosition).sqrMagnitude >= threshold * threshold)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
                data.eligibleForClick = false;
            }
            if (data.dragging && data.IsPointerMoving())
            {
                // A press held by something else than what is dragged is let go when the drag starts.
                if (data.pointerPress != data.pointerDrag)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                    data.pointerPress = null;
                    data.rawPointerPress = null;
                }
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }
        }

        private static void Release(PointerEventData data, GameObject over)
        {
            Vector2 s;
            Vector3 w;
            BaseRaycaster m;
            // The object released over is the one passed in, checked again with Reach, not what
            // Unity would find by raycasting at the finger's final position.
            if (!Reach(over, out s, out w, out m))
            {
                over = null;
            }
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick && !data.dragging)
            {
                data.clickCount = 1;
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            }
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            // No drop event is sent to the object under the finger before the drag ends, unlike
            // Unity.
            if (data.pointerDrag != null && data.dragging)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            }
            data.dragging = false;
            data.pointerDrag = null;
        }

        // Whether a finger can touch the object, and where: see DESIGN "Input and events".
        private static bool Reach(GameObject go, out Vector2 screen, out Vector3 world, out BaseRaycaster module)
        {
            screen = Vector2.zero;
            world = Vector3.zero;
            module = null;
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            if (IsUI(go))
            {
                Selectable selectable = go.GetComponent<Selectable>();
                // A disabled or non-interactable Selectable makes the object unreachable here,
                // while in Unity its Graphic still takes the ray and the pointer events still
                // reach it.
                if (!TakesRays(go) || (selectable != null && (!selectable.isActiveAndEnabled || !selectable.IsInteractable())))
                {
                    return false;
                }
                screen = ScreenPoint(go);
                world = go.transform.position;
                return true;
            }
            module = Physics2DRaycaster.Active();
            Collider2D collider = TouchArea(go);
            Camera cam = Camera.main;
            if (module == null || collider == null || cam == null)
            {
                return false;
            }
            world = collider.transform.TransformPoint(new Vector3(collider.offset.x, collider.offset.y, 0f));
            Vector3 point = cam.WorldToScreenPoint(world);
            if (point.z <= 0f || point.x < 0f || point.x > Screen.width || point.y < 0f || point.y > Screen.height)
            {
                return false;
            }
            screen = new Vector2(point.x, point.y);
            return true;
        }

        // A UI object takes rays when its Graphic does and no CanvasGroup above it blocks them.
        private static bool TakesRays(GameObject go)
        {
            Graphic graphic = go.GetComponent<Graphic>();
            if (graphic == null || !graphic.isActiveAndEnabled || !graphic.raycastTarget)
            {
                return false;
            }
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled)
                    {
                        continue;
                    }
                    if (!group.blocksRaycasts)
                    {
                        return false;
                    }
                    stop |= group.ignoreParentGroups;
                }
                if (stop)
                {
                    break;
                }
            }
            return true;
        }

        // As in Unity, the canvas is raycast before the world: the UI object drawn last (the later in hierarchy order)
        // that takes rays and whose rect holds the point, unless it is the target or inside it.
        private static GameObject Cover(GameObject target, Vector2 point)
        {
            // Only hierarchy order decides which object is on top here; Unity's event system also
            // orders hits by canvas sorting layer, sorting order and depth.
            GameObject top = null;
            foreach (GameObject root in Host.Roots())
            {
                Topmost(root.transform, point, ref top);
            }
            for (Transform t = top != null ? top.transform : null; t != null; t = t.parent)
            {
                if (t.gameObject == target)
                {
                    return null;
                }
            }
            return top;
        }

        private static void Topmost(Transform t, Vector2 point, ref GameObject top)
        {
            if (!t.gameObject.activeSelf)
            {
                return;
            }
            RectTransform rt = t as RectTransform;
            if (rt != null && IsUI(t.gameObject) && TakesRays(t.gameObject))
            {
                // The rect around the point the stand-in places the object at.
                Vector2 half = new Vector2(rt.sizeDelta.x * rt.lossyScale.x, rt.sizeDelta.y * rt.lossyScale.y) * 0.5f;
                Vector2 centre = ScreenPoint(t.gameObject);
                if (Mathf.Abs(point.x - centre.x) <= half.x && Mathf.Abs(point.y - centre.y) <= half.y)
                {
                    top = t.gameObject;
                }
            }
            for (int i = 0; i < t.childCount; i++)
            {
                Topmost(t.GetChild(i), point, ref top);
            }
        }

        private static Collider2D TouchArea(GameObject go)
        {
            foreach (Collider2D c in go.GetComponents<Collider2D>())
            {
                if (c.enabled)
                {
                    return c;
                }
            }
            return null;
        }

        private static bool IsUI(GameObject go)
        {
            return go.transform is RectTransform && go.GetComponentInParent<Canvas>(true) != null;
        }

        // Screen point of an object: UI by its anchored positions below the root canvas, world objects
        // through the main camera (at the touch area's centre when asked and there is one).
        private static Vector2 ScreenPoint(GameObject go, bool atTouchArea = true)
        {
            if (IsUI(go))
            {
                List<Transform> chain = new List<Transform>();
                int root = 0;
                for (Transform t = go.transform; t != null; t = t.parent)
                {
                    if (t.GetComponent<Canvas>() != null)
                    {
                        root = chain.Count;
                    }
                    chain.Add(t);
                }
                // Anchored positions are summed from the screen centre, ignoring anchors, pivots,
                // scale and canvas scaling, which Unity's placement takes into account:
                // anchoredPosition (100, 0) directly under a canvas on a 1920×1080 screen gives
                // (1060, 540).
                Vector2 p = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
                for (int i = 0; i < root; i++)
                {
                    RectTransform rt = chain[i] as RectTransform;
                    if (rt != null)
                    {
                        p += rt.anchoredPosition;
                    }
                }
                return p;
            }
            Vector3 world = go.transform.position;
            Collider2D area = atTouchArea ? TouchArea(go) : null;
            if (area != null)
            {
                world = area.transform.TransformPoint(new Vector3(area.offset.x, area.offset.y, 0f));
            }
            Camera cam = Camera.main;
            if (cam == null)
            {
                return Vector2.zero;
            }
            Vector3 s = cam.WorldToScreenPoint(world);
            return new Vector2(s.x, s.y);
        }

        private static string PathOf(GameObject go)
        {
            if (ReferenceEquals(go, null))
            {
                return "(none)";
            }
            if (go == null)
            {
                return go.name;
            }
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                path = t.gameObject.name + "/" + path;
            }
            return path;
        }
    }
}
