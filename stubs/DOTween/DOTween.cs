// Stand-in for DOTween's DOTween class: the list of running tweens, advanced by the player loop (DOTween is outside code).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public static class DOTween
    {
        static List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            Tweener t = new Tweener(null, duration);
            t.startup = () => start = getter();
            t.apply = p => setter(start + (endValue - start) * p);
            return Add(t);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color start = default(Color);
            Tweener t = new Tweener(null, duration);
            t.startup = () => start = getter();
            t.apply = p => setter(ShortcutExtensions.Lerp(start, endValue, p));
            return Add(t);
        }

        // Kills the running tweens of that target; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                // Only the tween's target is compared here, so a tween that has an id is never
                // found by that id, unlike DOTween's Kill, which matches either the target or the
                // id.
                if (!t.killed && !t.sequenced && targetOrId != null && ReferenceEquals(t.target, targetOrId))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        public static bool IsTweening(object targetOrId)
        {
            foreach (Tween t in tweens)
            {
                if (!t.killed && !t.sequenced && targetOrId != null && ReferenceEquals(t.target, targetOrId))
                {
                    return true;
                }
            }
            return false;
        }

        // Forgets every tween without callbacks (Host.Reset).
        public static void Clear()
        {
            foreach (Tween t in tweens)
            {
                t.killed = true;
            }
            tweens = new List<Tween>();
        }

        // One frame: tweens made during it start on the next one; a tween whose target was destroyed dies silently.
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            List<Tween> list = tweens;
            foreach (Tween t in list.ToArray())
            {
                if (t.killed || t.sequenced)
                {
                    continue;
                }
                if (t.TargetLost)
                {
                    t.killed = true;
                    continue;
                }
                try
                {
                    // Every live tween is advanced by deltaTime, and unscaledDeltaTime is never
                    // read, so a tween meant to ignore the time scale still follows it. DOTween's
                    // ManualUpdate moves only tweens set to the manual update type, and uses
                    // unscaled time for those that ask for it.
                    t.Advance(deltaTime);
                    if (t.completed)
                    {
                        t.Kill();
                    }
                }
                catch (Exception e)
                {
                    t.killed = true;
                    Host.Exception(e);
                }
            }
            list.RemoveAll(t => t.killed || t.sequenced);
        }
    }
}
