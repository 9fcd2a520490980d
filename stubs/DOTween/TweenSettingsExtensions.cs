// Stand-in for DOTween's TweenSettingsExtensions: the chained Set.../On... calls (DOTween is outside code).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t.SetEase(ease, EaseCurves.DefaultOvershoot, 0f);
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            return t.SetEase(ease, overshoot, 0f);
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            t.ease = ease;
            t.overshoot = amplitude;
            t.period = period;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = Math.Max(0f, delay);
            return t;
        }

        // loops -1 (or any negative number) plays for ever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            // Unlike DOTween, which ignores SetLoops once a tween has started, this stub changes
            // loops and loopType at any time, and GotoTime uses the new values on its next call.
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }

        // Path tweens: the target turns its forwardDirection (default Vector3.forward) to the point lookAhead
        // (a fraction of the path) further on.
        public static T SetLookAt<T>(this T t, float lookAhead, Vector3? forwardDirection = null) where T : Tweener
        {
            t.pathOptions.lookAhead = Math.Max(0.0001f, lookAhead);
            t.pathOptions.forward = forwardDirection ?? Vector3.forward;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }
    }
}
