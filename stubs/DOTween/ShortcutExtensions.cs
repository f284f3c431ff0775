// Stand-in for DOTween's shortcut extensions (DG.Tweening): DO* methods that tween transform values.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                Vector3 from = target.position;
                return p => target.position = from + (endValue - from) * p;
            });
        }

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                Vector3 from = target.eulerAngles;
                Vector3 delta = new Vector3(DeltaAngle(from.x, endValue.x), DeltaAngle(from.y, endValue.y), DeltaAngle(from.z, endValue.z));
                return p => target.eulerAngles = from + delta * p;
            });
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return p => target.localScale = from + (endValue - from) * p;
            });
        }

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tween DOScaleX(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                float from = target.localScale.x;
                return p =>
                {
                    Vector3 s = target.localScale;
                    s.x = from + (endValue - from) * p;
                    target.localScale = s;
                };
            });
        }

        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return DOTween.Add(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return p =>
                {
                    // DOTween builds a punch differently, so this is only an approximation.
                    // Vibrato sets the number of half swings, the swing shrinks linearly to
                    // nothing at the end, and elasticity scales only the swings that go below the
                    // start scale. Example: vibrato 2 at p 0.75 gives sin(1.5π)·0.25 = -0.25,
                    // multiplied by elasticity.
                    float wave = MathF.Sin(p * MathF.PI * Math.Max(vibrato, 1)) * (1f - p);
                    target.localScale = from + punch * (wave < 0f ? wave * elasticity : wave);
                };
            }).SetEase(Ease.Linear);
        }

        public static Tween DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Add(target, duration, () =>
            {
                float from = target.anchoredPosition.y;
                return p =>
                {
                    Vector2 a = target.anchoredPosition;
                    a.y = from + (endValue - from) * p;
                    target.anchoredPosition = a;
                };
            });
        }

        public static int DOPause(this Component target)
        {
            return DOTween.Pause(target);
        }

        static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }
    }
}
