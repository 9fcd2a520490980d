// Stand-in for DOTween's Tween, Tweener and Sequence (DOTween is outside code, not available here).
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// DOTween's LoopType also has Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// DOTween's RotateMode also has FastBeyond360 and WorldAxisAdd, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, LocalAxisAdd }

    public enum PathType { Linear, CatmullRom }

    /// <summary>
    /// DOTween's PathMode also has Ignore, TopDown2D and Sidescroller2D; this stub knows only
    /// Full3D.
    /// </summary>
    public enum PathMode { Full3D }

    public abstract class Tween
    {
        internal const double Epsilon = 1e-5;

        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal float overshoot = EaseCurves.DefaultOvershoot;
        internal float period;
        internal TweenCallback onStart, onComplete, onStepComplete, onKill;
        internal bool killed, started, completed, sequenced;
        double waited, position;
        int doneLoops, currentLoop;

        // Loops played in full; -1 for ever (a zero-length tween never loops for ever).
        internal int TotalLoops
        {
            get { return loops < 0 ? (duration > 0f ? -1 : 1) : Math.Max(loops, 1); }
        }

        internal float FullDuration
        {
            get { return TotalLoops < 0 ? float.PositiveInfinity : duration * TotalLoops; }
        }

        internal bool TargetLost
        {
            get
            {
                UnityEngine.Object o = target as UnityEngine.Object;
                return o is not null && o == null;
            }
        }

        internal abstract void Startup();

        // p is the eased fraction of one loop (0 = start value, 1 = end value).
        internal abstract void Apply(float p);

        internal virtual void OnLoopRestart()
        {
        }

        // Runs the delay first, then moves the tween forward.
        internal void Advance(float dt)
        {
            if (waited + Epsilon < delay)
            {
                waited += dt;
                if (waited + Epsilon < delay)
                {
                    return;
                }
                dt = (float)Math.Max(0.0, waited - delay);
            }
            GotoTime(position + dt);
        }

        // Places the tween at time t after its delay (loops included) and fires the callbacks passed on the way.
        internal void GotoTime(double t)
        {
            position = t;
            if (!started)
            {
                started = true;
                Startup();
                Fire(onStart);
                if (killed)
                {
                    return;
                }
            }
            int total = TotalLoops;
            bool end = total > 0 && t + Epsilon >= (double)duration * total;
            int loop = end ? total - 1 : (int)(t / duration);
            double local = end ? 1.0 : (t - (double)loop * duration) / duration;
            if (loop > currentLoop)
            {
                Apply(EaseCurves.Evaluate(ease, LoopFraction(currentLoop, 1.0), overshoot, period));
                if (loopType == LoopType.Restart)
                {
                    OnLoopRestart();
                }
            }
            currentLoop = loop;
            Apply(EaseCurves.Evaluate(ease, LoopFraction(loop, local), overshoot, period));
            int done = end ? total : loop;
            if (done < doneLoops)
            {
                doneLoops = done;
                completed = false;
            }
            while (doneLoops < done)
            {
                doneLoops++;
                Fire(onStepComplete);
                if (killed)
                {
                    return;
                }
            }
            if (end && !completed)
            {
                completed = true;
                Fire(onComplete);
            }
        }

        float LoopFraction(int loop, double local)
        {
            return (float)(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1.0 - local : local);
        }

        // Kill(true) first jumps to the end (firing OnComplete); OnKill fires either way.
        public void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            if (complete && !completed && TotalLoops > 0)
            {
                waited = delay;
                GotoTime(FullDuration);
                if (killed)
                {
                    return;
                }
            }
            killed = true;
            Fire(onKill);
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Host.Exception(e);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;
        internal PathOptions pathOptions;

        internal Tweener(object target, float duration)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
        }

        internal override void Startup()
        {
            if (startup != null)
            {
                startup();
            }
        }

        internal override void Apply(float p)
        {
            apply(p);
        }
    }

    // A timeline of tweens and callbacks, itself a tween (Linear unless SetEase says otherwise).
    public sealed class Sequence : Tween
    {
        struct Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastStart;
        float previous = -1f;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastStart, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || t == this || t.killed || t.sequenced || t.started)
            {
                return this;
            }
            t.sequenced = true;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            lastStart = atPosition;
            float at = atPosition + t.delay;
            items.Add(new Item { at = at, tween = t });
            duration = Math.Max(duration, at + t.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            lastStart = duration;
            duration += Math.Max(0f, interval);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, callback = callback });
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void OnLoopRestart()
        {
            previous = -1f;
        }

        internal override void Apply(float p)
        {
            float pos = p * duration;
            for (int i = 0; i < items.Count; i++)
            {
                Item item = items[i];
                if (item.tween == null)
                {
                    if (item.at > previous + 1e-5f && item.at <= pos + 1e-5f)
                    {
                        Fire(item.callback);
                    }
                }
                else
                {
                    Tween t = item.tween;
                    float local = pos - item.at;
                    if (t.killed || t.TargetLost || (local < 0f && !t.started) || (t.completed && local >= t.FullDuration))
                    {
                        continue;
                    }
                    t.GotoTime(Math.Max(0f, local));
                }
                if (killed)
                {
                    return;
                }
            }
            previous = pos;
        }
    }
}
