// Stand-in for Unity's 2D physics data holders: Collider2D, CircleCollider2D, Rigidbody2D (no simulation).
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        public virtual Bounds bounds
        {
            get { return new Bounds(WorldCenter, Vector3.zero); }
        }

        protected Vector3 WorldCenter
        {
            get { return transform.position + Vector3.Scale(offset, transform.lossyScale); }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        // As Unity: the circle is scaled by the larger of the object's x and y world scale.
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float worldRadius = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
                return new Bounds(WorldCenter, new Vector3(worldRadius * 2f, worldRadius * 2f, 0f));
            }
        }
    }

    public class Rigidbody2D : Component
    {
    }
}
