// Stand-in for DOTween's Ease and its easing curves (DOTween is outside code, not available here).
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Holds only part of DOTween's Ease: the real enum also has members such as InSine, InCubic
    /// and Flash, so the numeric values of these members differ from DOTween's as well.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad, OutQuad, InOutQuad,
        InOutSine,
        OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InBack, OutBack, InOutBack,
        OutElastic,
        OutBounce,
        InOutFlash
    }

    // The standard easing formulas over t in [0, 1].
    internal static class EaseCurves
    {
        internal const float DefaultOvershoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t, float overshoot, float period)
        {
            double x = t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return (float)(x * x);
                case Ease.OutQuad: return (float)(x * (2 - x));
                case Ease.InOutQuad: return (float)InOutQuad(x);
                case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * x) - 1) / 2);
                case Ease.OutQuint: return (float)(1 - Math.Pow(1 - x, 5));
                case Ease.InOutQuint: return (float)(x < 0.5 ? 16 * Math.Pow(x, 5) : 1 - Math.Pow(2 - 2 * x, 5) / 2);
                case Ease.InExpo: return x <= 0 ? 0f : (float)Math.Pow(2, 10 * x - 10);
                case Ease.OutExpo: return x >= 1 ? 1f : (float)(1 - Math.Pow(2, -10 * x));
                case Ease.InOutExpo:
                    if (x <= 0 || x >= 1)
                    {
                        return t <= 0f ? 0f : 1f;
                    }
                    return (float)(x < 0.5 ? Math.Pow(2, 20 * x - 10) / 2 : (2 - Math.Pow(2, 10 - 20 * x)) / 2);
                case Ease.InBack: return (float)(x * x * ((overshoot + 1) * x - overshoot));
                case Ease.OutBack:
                    {
                        double u = x - 1;
                        return (float)(1 + (overshoot + 1) * u * u * u + overshoot * u * u);
                    }
                case Ease.InOutBack:
                    {
                        double s = overshoot * 1.525;
                        double u = 2 * x;
                        return (float)(x < 0.5 ? u * u * ((s + 1) * u - s) / 2 : ((u - 2) * (u - 2) * ((s + 1) * (u - 2) + s) + 2) / 2);
                    }
                case Ease.OutElastic: return (float)OutElastic(x, overshoot, period);
                case Ease.OutBounce: return (float)OutBounce(x);
                case Ease.InOutFlash: return (float)InOutFlash(x, overshoot, period);
                default: return (float)(x * (2 - x));
            }
        }

        static double InOutQuad(double x)
        {
            return x < 0.5 ? 2 * x * x : 1 - (2 - 2 * x) * (2 - 2 * x) / 2;
        }

        // amplitude below 1 counts as 1; period is a fraction of the duration (0 = 0.3).
        static double OutElastic(double x, double amplitude, double period)
        {
            if (x <= 0 || x >= 1)
            {
                return x <= 0 ? 0 : 1;
            }
            double p = period > 0 ? period : 0.3;
            double a = amplitude;
            double s;
            if (a < 1)
            {
                a = 1;
                s = p / 4;
            }
            else
            {
                s = p / (2 * Math.PI) * Math.Asin(1 / a);
            }
            return a * Math.Pow(2, -10 * x) * Math.Sin((x - s) * (2 * Math.PI) / p) + 1;
        }

        static double OutBounce(double x)
        {
            const double n = 7.5625, d = 2.75;
            if (x < 1 / d)
            {
                return n * x * x;
            }
            if (x < 2 / d)
            {
                x -= 1.5 / d;
                return n * x * x + 0.75;
            }
            if (x < 2.5 / d)
            {
                x -= 2.25 / d;
                return n * x * x + 0.9375;
            }
            x -= 2.625 / d;
            return n * x * x + 0.984375;
        }

        // overshoot = number of flashes (each one runs start->end or end->start, so an even count ends at the
        // start value); the flashes are spread with an in-out curve; period -1..1 shapes each flash (0 linear,
        // above 0 easing in, below 0 easing out).
        static double InOutFlash(double x, double flashes, double period)
        {
            int n = Math.Max(1, (int)Math.Round(flashes));
            double u = InOutQuad(Math.Min(1, Math.Max(0, x))) * n;
            int index = Math.Min((int)u, n - 1);
            double f = u - index;
            double k = Math.Min(1, Math.Abs(period));
            f = period >= 0 ? f + (f * f - f) * k : f + (1 - (1 - f) * (1 - f) - f) * k;
            return index % 2 == 0 ? f : 1 - f;
        }
    }
}
