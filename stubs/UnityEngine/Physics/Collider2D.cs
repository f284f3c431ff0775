// Stand-in for the engine's 2D colliders and Rigidbody2D (UnityEngine): CircleCollider2D and BoxCollider2D give world-space shapes; Rigidbody2D is a plain component.
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Collider2D()
        {
            Physics2D.Register(this);
        }

        public Bounds bounds
        {
            get
            {
                Vector2 c = WorldCenter();
                Vector2 h = WorldHalfSize();
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(h.x * 2f, h.y * 2f, 0f));
            }
        }

        internal virtual bool IsCircle
        {
            get { return false; }
        }

        internal Vector2 WorldCenter()
        {
            return transform.TransformPoint(offset);
        }

        internal Vector2 LossyScale()
        {
            Vector3 s = transform.lossyScale;
            return new Vector2(Math.Abs(s.x), Math.Abs(s.y));
        }

        internal virtual Vector2 WorldHalfSize()
        {
            return Vector2.zero;
        }

        internal virtual float WorldRadius()
        {
            return 0f;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool IsCircle
        {
            get { return true; }
        }

        internal override float WorldRadius()
        {
            Vector2 s = LossyScale();
            return radius * Math.Max(s.x, s.y);
        }

        internal override Vector2 WorldHalfSize()
        {
            float r = WorldRadius();
            return new Vector2(r, r);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// The size is scaled by the transform but never rotated, so the overlap and raycast tests
        /// treat every box as axis-aligned, unlike Unity, where a BoxCollider2D turns with its
        /// transform's rotation.
        /// </summary>
        internal override Vector2 WorldHalfSize()
        {
            return Vector2.Scale(size, LossyScale()) * 0.5f;
        }
    }

    public class Rigidbody2D : Component
    {
    }
}
