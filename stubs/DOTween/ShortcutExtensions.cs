// Stand-in for DOTween's shortcut extensions (transform.DOMove, image.DOFade ...) (DOTween is outside code).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- Transform ----

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration, Lerp);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration, Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return LocalAxis(target, 0, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return LocalAxis(target, 1, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return LocalAxis(target, 2, endValue, duration, snapping);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                s.y = y;
                target.localScale = s;
            }, endValue, duration, Lerp);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, false, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, endValue, duration, mode);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return Make(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, Quaternion.SlerpUnclamped);
        }

        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, false, endValue, jumpPower, numJumps, duration, snapping);
        }

        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, true, endValue, jumpPower, numJumps, duration, snapping);
        }

        // Shakes the local rotation by random angles up to strength, vibrato shakes a second, each shake's direction
        // within randomness degrees of the reverse of the last one; fadeOut narrows them to the end; ends where it began.
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Quaternion start = Quaternion.identity;
            Vector3[] points = null;
            Tweener t = new Tweener(target, duration);
            t.ease = Ease.Linear;
            t.startup = () =>
            {
                start = target.localRotation;
                int count = Math.Max(2, (int)Math.Round(vibrato * duration));
                points = new Vector3[count + 1];
                Vector3 dir = RandomDirection();
                for (int i = 1; i < count; i++)
                {
                    Quaternion turn = Quaternion.AngleAxis(UnityEngine.Random.Range(-randomness, randomness), RandomDirection());
                    dir = (turn * -dir).normalized;
                    float size = fadeOut ? strength * (count - i) / count : strength;
                    points[i] = dir * size;
                }
            };
            t.apply = p =>
            {
                float u = Mathf.Clamp(p, 0f, 1f) * (points.Length - 1);
                int i = Math.Min((int)u, points.Length - 2);
                target.localRotation = start * Quaternion.Euler(Lerp(points[i], points[i + 1], u - i));
            };
            return DOTween.Add(t);
        }

        // Runs from the current local position through the waypoints, at an even speed along the curve.
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            Vector3[] waypoints = (Vector3[])path.Clone();
            PathCurve curve = null;
            Tweener t = new Tweener(target, duration);
            t.pathOptions.pathType = pathType;
            // The path mode is stored, but the look-at below never reads it, and gizmoColor is
            // ignored. In DOTween the mode changes how the look-at turns the target, and the color
            // tints the path gizmo in the editor.
            t.pathOptions.mode = pathMode;
            t.startup = () => curve = new PathCurve(target.localPosition, waypoints, t.pathOptions.pathType, resolution);
            t.apply = p =>
            {
                target.localPosition = curve.At(p);
                float ahead = t.pathOptions.lookAhead;
                if (ahead > 0f)
                {
                    Vector3 dir = curve.At(Math.Min(1f, p + ahead)) - curve.At(p);
                    if (dir.sqrMagnitude < 1e-10f)
                    {
                        dir = curve.At(p) - curve.At(Math.Max(0f, p - ahead));
                    }
                    if (dir.sqrMagnitude >= 1e-10f)
                    {
                        target.localRotation = Quaternion.LookRotation(dir) * Quaternion.Inverse(Quaternion.LookRotation(t.pathOptions.forward));
                    }
                }
            };
            return DOTween.Add(t);
        }

        // ---- RectTransform ----

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Make(target, () => target.anchoredPosition, v => target.anchoredPosition = (Vector2)Snap(v, snapping), endValue, duration,
                (a, b, p) => a + (b - a) * p);
        }

        // ---- UI, audio ----

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Make(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, Lerp);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Make(target, () => target.color, c => target.color = c, endValue, duration, Lerp);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Make(target, () => target.fillAmount, f => target.fillAmount = f, Mathf.Clamp(endValue, 0f, 1f), duration, Lerp);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Make(target, () => target.alpha, a => target.alpha = a, endValue, duration, Lerp);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return Make(target, () => target.volume, v => target.volume = v, Mathf.Clamp(endValue, 0f, 1f), duration, Lerp);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        // ---- helpers ----

        // A tween of target from the value read when its delay ends to endValue.
        static Tweener Make<T>(object target, Func<T> get, Action<T> set, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            Tweener t = new Tweener(target, duration);
            t.startup = () => start = get();
            t.apply = p => set(lerp(start, endValue, p));
            return DOTween.Add(t);
        }

        static Tweener LocalAxis(Transform target, int axis, float endValue, float duration, bool snapping)
        {
            return Make(target, () => target.localPosition[axis], x =>
            {
                Vector3 v = target.localPosition;
                v[axis] = snapping ? (float)Math.Round(x) : x;
                target.localPosition = v;
            }, endValue, duration, Lerp);
        }

        // Fast: euler angles, each axis the short way round; LocalAxisAdd: endValue added about the local axes.
        static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            Tweener t = new Tweener(target, duration);
            // Any mode but LocalAxisAdd takes the Fast branch below. FastBeyond360 is therefore
            // cut to the short way round, and WorldAxisAdd sets absolute angles instead of adding
            // about the world axes, unlike DOTween.
            if (mode == RotateMode.LocalAxisAdd)
            {
                Quaternion start = Quaternion.identity;
                t.startup = () => start = target.localRotation;
                t.apply = p => target.localRotation = start * Quaternion.Euler(endValue * p);
            }
            else
            {
                Vector3 from = Vector3.zero, to = endValue;
                t.startup = () =>
                {
                    from = local ? target.localEulerAngles : target.eulerAngles;
                    to = from + new Vector3(Mathf.DeltaAngle(from.x, endValue.x), Mathf.DeltaAngle(from.y, endValue.y), Mathf.DeltaAngle(from.z, endValue.z));
                };
                t.apply = p =>
                {
                    Vector3 v = Lerp(from, to, p);
                    if (local)
                    {
                        target.localEulerAngles = v;
                    }
                    else
                    {
                        target.eulerAngles = v;
                    }
                };
            }
            return DOTween.Add(t);
        }

        // numJumps arcs of height jumpPower on top of the straight move; a Sequence (OutQuad) as in DOTween.
        static Sequence Jump(Transform target, bool local, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping)
        {
            Vector3 start = Vector3.zero;
            int jumps = Math.Max(1, numJumps);
            Tweener t = new Tweener(target, duration);
            t.ease = Ease.Linear;
            t.startup = () => start = local ? target.localPosition : target.position;
            t.apply = p =>
            {
                Vector3 v = Lerp(start, endValue, p);
                float f = Mathf.Clamp(p, 0f, 1f) * jumps;
                f -= (float)Math.Floor(f);
                v.y += jumpPower * 4f * f * (1f - f);
                v = Snap(v, snapping);
                if (local)
                {
                    target.localPosition = v;
                }
                else
                {
                    target.position = v;
                }
            };
            Sequence s = DOTween.Sequence();
            s.target = target;
            s.ease = Ease.OutQuad;
            return s.Append(t);
        }

        internal static float Lerp(float a, float b, float p)
        {
            return a + (b - a) * p;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p);
        }

        internal static Color Lerp(Color a, Color b, float p)
        {
            return new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p);
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }

        static Vector3 RandomDirection()
        {
            Vector3 v = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
            return v.sqrMagnitude < 1e-6f ? Vector3.up : v.normalized;
        }
    }
}
