// Stand-in for DOTween's manager (DG.Tweening): keeps the live tweens and advances them once per engine frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        public static int Play(object targetOrId)
        {
            return SetPlaying(targetOrId, true);
        }

        internal static int Pause(object targetOrId)
        {
            return SetPlaying(targetOrId, false);
        }

        internal static Tween Add(object target, float duration, Func<Action<float>> startup)
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.OnFrame += Update;
            }
            Tween t = new Tween();
            t.target = target;
            t.duration = duration;
            t.startup = startup;
            tweens.Add(t);
            return t;
        }

        static int SetPlaying(object targetOrId, bool playing)
        {
            int count = 0;
            foreach (Tween t in tweens)
            {
                if (t.active && t.playing != playing && (ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId)))
                {
                    t.playing = playing;
                    count++;
                }
            }
            return count;
        }

        static void Update()
        {
            // Every tween advances by scaled frame time; the stub has nothing like DOTween's
            // SetUpdate option for running a tween independently of the time scale.
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.target is UnityEngine.Object o && o == null)
                {
                    t.active = false;
                }
                if (t.active && t.playing)
                {
                    t.Advance(dt);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}
