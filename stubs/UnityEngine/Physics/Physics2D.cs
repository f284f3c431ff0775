// Stand-in for the engine's Physics2D (UnityEngine): raycasts against the live 2D colliders and per-frame trigger callbacks.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        private static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
        private static HashSet<Pair> s_Touching = new HashSet<Pair>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        private sealed class Pair : IEquatable<Pair>
        {
            public readonly Collider2D A;
            public readonly Collider2D B;

            public Pair(Collider2D a, Collider2D b)
            {
                A = a;
                B = b;
            }

            public bool Equals(Pair other)
            {
                return ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B);
            }

            public override bool Equals(object obj)
            {
                return obj is Pair p && Equals(p);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(A) * 31 + RuntimeHelpers.GetHashCode(B);
            }
        }

        static Physics2D()
        {
            EngineLoop.OnFrame += Step;
        }

        internal static void Register(Collider2D collider)
        {
            s_Colliders.Add(collider);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
            return hits.Length > 0 ? hits[0] : default(RaycastHit2D);
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f)
            {
                return hits.ToArray();
            }
            foreach (Collider2D c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                float t = c.IsCircle ? RayCircle(origin, dir, c.WorldCenter(), c.WorldRadius()) : RayBox(origin, dir, c.WorldCenter(), c.WorldHalfSize());
                if (t >= 0f && t <= distance)
                {
                    hits.Add(new RaycastHit2D { collider = c, point = origin + dir * t, distance = t });
                }
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }

        private static float RayCircle(Vector2 o, Vector2 d, Vector2 c, float r)
        {
            Vector2 m = o - c;
            float cc = Vector2.Dot(m, m) - r * r;
            if (cc <= 0f)
            {
                return 0f;
            }
            float b = Vector2.Dot(m, d);
            float disc = b * b - cc;
            if (b > 0f || disc < 0f)
            {
                return -1f;
            }
            return -b - (float)Math.Sqrt(disc);
        }

        private static float RayBox(Vector2 o, Vector2 d, Vector2 c, Vector2 h)
        {
            float tMin = 0f;
            float tMax = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                float lo = c[i] - h[i];
                float hi = c[i] + h[i];
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo || o[i] > hi)
                    {
                        return -1f;
                    }
                    continue;
                }
                float t1 = (lo - o[i]) / d[i];
                float t2 = (hi - o[i]) / d[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax)
                {
                    return -1f;
                }
            }
            return tMin;
        }

        private static List<Collider2D> LiveColliders()
        {
            List<Collider2D> live = new List<Collider2D>();
            for (int i = s_Colliders.Count - 1; i >= 0; i--)
            {
                Collider2D c = s_Colliders[i];
                if (c == null)
                {
                    s_Colliders.RemoveAt(i);
                }
                else if (c.enabled && c.gameObject.IsLiveActive)
                {
                    live.Add(c);
                }
            }
            live.Reverse();
            return live;
        }

        internal static bool Overlaps(Collider2D a, Collider2D b)
        {
            if (a.IsCircle && b.IsCircle)
            {
                float r = a.WorldRadius() + b.WorldRadius();
                return (a.WorldCenter() - b.WorldCenter()).sqrMagnitude <= r * r;
            }
            if (a.IsCircle || b.IsCircle)
            {
                Collider2D circle = a.IsCircle ? a : b;
                Collider2D box = a.IsCircle ? b : a;
                Vector2 c = circle.WorldCenter();
                Vector2 bc = box.WorldCenter();
                Vector2 h = box.WorldHalfSize();
                Vector2 nearest = new Vector2(Mathf.Clamp(c.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(c.y, bc.y - h.y, bc.y + h.y));
                float r = circle.WorldRadius();
                return (c - nearest).sqrMagnitude <= r * r;
            }
            Vector2 d = a.WorldCenter() - b.WorldCenter();
            Vector2 s = a.WorldHalfSize() + b.WorldHalfSize();
            return Math.Abs(d.x) <= s.x && Math.Abs(d.y) <= s.y;
        }

        /// <summary>
        /// Runs once per rendered frame through EngineLoop.OnFrame, unlike Unity, where trigger
        /// messages come from the fixed-timestep physics update and can arrive zero or several
        /// times in one frame.
        /// </summary>
        private static void Step()
        {
            if (Time.timeScale <= 0f)
            {
                return;
            }
            List<Collider2D> live = LiveColliders();
            HashSet<Pair> touching = new HashSet<Pair>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i];
                    Collider2D b = live[j];
                    // Any overlapping pair that includes a trigger counts, even when neither
                    // object has a Rigidbody2D, unlike Unity, which needs a Rigidbody2D on at
                    // least one of the two before it sends trigger messages; pairs of non-trigger
                    // colliders get no collision messages from this step.
                    if ((a.isTrigger || b.isTrigger) && !ReferenceEquals(a.gameObject, b.gameObject) && Overlaps(a, b))
                    {
                        touching.Add(new Pair(a, b));
                    }
                }
            }
            HashSet<Pair> previous = s_Touching;
            s_Touching = touching;
            foreach (Pair p in previous)
            {
                if (!touching.Contains(p) && !touching.Contains(new Pair(p.B, p.A)))
                {
                    SendBoth(p, "OnTriggerExit2D");
                }
            }
            foreach (Pair p in touching)
            {
                bool stay = previous.Contains(p) || previous.Contains(new Pair(p.B, p.A));
                SendBoth(p, stay ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
        }

        private static void SendBoth(Pair p, string message)
        {
            Send(p.A, message, p.B);
            Send(p.B, message, p.A);
        }

        private static void Send(Collider2D receiver, string message, Collider2D other)
        {
            if (receiver == null || !receiver.gameObject.IsLiveActive)
            {
                return;
            }
            foreach (MonoBehaviour mb in receiver.gameObject.GetComponents<MonoBehaviour>())
            {
                if (mb == null)
                {
                    continue;
                }
                MethodInfo m = FindMethod(mb.GetType(), message);
                if (m == null)
                {
                    continue;
                }
                try
                {
                    m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { other } : null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError(e.InnerException);
                }
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo found;
            if (s_Methods.TryGetValue((type, name), out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name == name && (ps.Length == 0 || ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(Collider2D))))
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_Methods[(type, name)] = found;
            return found;
        }
    }
}
