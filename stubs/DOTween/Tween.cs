// Stand-in for DOTween's Tween (DG.Tweening): a value change over frame time with delay, ease and loops.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only three eases exist here; DOTween's Ease has many more, such as InSine or OutBounce. Both
    /// default to OutQuad.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        InOutCirc
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public class Tween
    {
        internal object id;
        internal object target;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool playing = true;
        internal bool active = true;
        internal Func<Action<float>> startup;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        internal Vector3[] pathWps;
        internal bool pathCurved;

        internal void Advance(float dt)
        {
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f)
                {
                    return;
                }
                dt = -delay;
                delay = 0f;
            }
            if (apply == null)
            {
                apply = startup();
            }
            elapsed += dt;
            // A negative loop count never finishes, as -1 does in DOTween. A duration of zero or
            // less finishes on the first update, at the end value.
            bool done = duration <= 0f || (loops >= 0 && elapsed + 1e-4f >= duration * loops);
            int cycle;
            float p;
            if (done)
            {
                cycle = Math.Max(loops, 1) - 1;
                p = 1f;
            }
            else
            {
                cycle = (int)(elapsed / duration);
                p = (elapsed - cycle * duration) / duration;
            }
            if (loopType == LoopType.Yoyo && cycle % 2 == 1)
            {
                p = 1f - p;
            }
            apply(Evaluate(ease, p));
            if (done)
            {
                active = false;
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1f - MathF.Sqrt(1f - 4f * t * t)) / 2f
                        : (MathF.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
                default:
                    return t;
            }
        }
    }
}
