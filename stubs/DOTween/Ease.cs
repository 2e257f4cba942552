// Stand-in for DOTween's Ease enum (DG.Tweening) and plain formulas for the eases.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Nine eases, starting at Linear = 0; DOTween's Ease has many more and starts with Unset, so
    /// the numbers of the shared members differ.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutQuad,
        InCubic,
        OutCubic,
        InOutQuint,
        InBack,
        OutBack,
        OutBounce
    }

    internal static class EaseFunctions
    {
        private const float BackOvershoot = 1.70158f;

        public static float Evaluate(Ease ease, float t)
        {
            t = Math.Max(0f, Math.Min(1f, t));
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InBack: return t * t * ((BackOvershoot + 1) * t - BackOvershoot);
                case Ease.OutBack: return 1f - Evaluate(Ease.InBack, 1 - t);
                case Ease.OutBounce: return OutBounce(t);
                default: return Out(t, 2);
            }
        }

        private static float In(float t, int power)
        {
            return (float)Math.Pow(t, power);
        }

        private static float Out(float t, int power)
        {
            return 1f - (float)Math.Pow(1 - t, power);
        }

        private static float InOut(float t, int power)
        {
            return t < 0.5f ? In(t * 2, power) / 2 : 0.5f + Out(t * 2 - 1, power) / 2;
        }

        private static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }
}
