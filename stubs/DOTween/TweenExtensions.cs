// Stand-in for DOTween's tween settings and tween queries (DG.Tweening): chained setters and path sampling.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static Vector3[] PathGetDrawPoints(this Tween t, int subdivisionsXSegment = 10)
        {
            Vector3[] wps = t.pathWps;
            if (wps == null)
            {
                return null;
            }
            if (!t.pathCurved || wps.Length < 2)
            {
                return (Vector3[])wps.Clone();
            }
            List<Vector3> points = new List<Vector3>();
            int segments = wps.Length - 1;
            int total = segments * subdivisionsXSegment;
            for (int i = 0; i <= total; i++)
            {
                points.Add(PathPoint(wps, true, (float)i / total));
            }
            return points.ToArray();
        }

        internal static Vector3 PathPoint(Vector3[] wps, bool curved, float p)
        {
            int last = wps.Length - 1;
            if (last <= 0)
            {
                return wps[0];
            }
            // Each segment gets an equal share of p whatever its length, so speed jumps between
            // segments, whereas DOTween moves along a path by its length. Example: three points at
            // p 0.75 give f 1.5, which is segment 1 with u 0.5.
            float f = p * last;
            int i = f >= last ? last - 1 : (int)f;
            float u = f - i;
            Vector3 a = wps[i];
            Vector3 b = wps[i + 1];
            if (!curved)
            {
                return a + (b - a) * u;
            }
            Vector3 before = i > 0 ? wps[i - 1] : a;
            Vector3 after = i + 2 <= last ? wps[i + 2] : b;
            float u2 = u * u;
            float u3 = u2 * u;
            return 0.5f * (2f * a + (b - before) * u + (2f * before - 5f * a + 4f * b - after) * u2 + (3f * a - before - 3f * b + after) * u3);
        }
    }
}
