// Stand-in for the Unity engine: colliders as world boxes, line casts and the character
// controller's blocked moves. Not the engine; see README.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        internal bool Solid => Alive && enabled && gameObject.activeInHierarchy;

        internal virtual Vector3 HalfSize => Vector3.zero;

        /// <summary>World bounds of the scaled, rotated box.</summary>
        internal (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 h = Vector3.Scale(HalfSize, transform.lossyScale);
            Quaternion r = transform.rotation;
            Vector3 ex = r * new Vector3(h.x, 0, 0), ey = r * new Vector3(0, h.y, 0), ez = r * new Vector3(0, 0, h.z);
            Vector3 extent = new Vector3(
                Math.Abs(ex.x) + Math.Abs(ey.x) + Math.Abs(ez.x),
                Math.Abs(ex.y) + Math.Abs(ey.y) + Math.Abs(ez.y),
                Math.Abs(ex.z) + Math.Abs(ey.z) + Math.Abs(ez.z));
            Vector3 centre = transform.position;
            return (centre - extent, centre + extent);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal override Vector3 HalfSize => size / 2;
    }

    public class CharacterController : Collider
    {
        const float StepOffset = 0.3f;

        public float radius = 0.5f;
        public float height = 2;

        internal override Vector3 HalfSize => new Vector3(radius, height / 2, radius);

        /// <summary>Moves axis by axis; an axis is stopped by an enabled collider the move would
        /// newly overlap, unless it is ignored or low enough to step over.</summary>
        public void Move(Vector3 motion)
        {
            Vector3 position = transform.position;
            foreach (Vector3 step in new[] { new Vector3(motion.x, 0, 0), new Vector3(0, motion.y, 0), new Vector3(0, 0, motion.z) })
            {
                if (step != Vector3.zero && !Blocked(position, position + step))
                {
                    position += step;
                }
            }
            transform.position = position;
        }

        bool Blocked(Vector3 from, Vector3 to)
        {
            Vector3 half = HalfSize;
            foreach (Collider other in EngineHost.colliders)
            {
                if (other == this || !other.Solid || EngineHost.ignoredPairs.Contains((this, other)))
                {
                    continue;
                }
                (Vector3 min, Vector3 max) = other.Bounds();
                if (max.y > from.y - half.y + StepOffset && Overlaps(to, half, min, max) && !Overlaps(from, half, min, max))
                {
                    return true;
                }
            }
            return false;
        }

        static bool Overlaps(Vector3 centre, Vector3 half, Vector3 min, Vector3 max) =>
            centre.x - half.x < max.x && centre.x + half.x > min.x &&
            centre.y - half.y < max.y && centre.y + half.y > min.y &&
            centre.z - half.z < max.z && centre.z + half.z > min.z;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) =>
            Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end));

        /// <summary>The nearest enabled collider the ray crosses; one holding the origin is passed
        /// over.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float nearest = maxDistance;
            foreach (Collider c in EngineHost.colliders)
            {
                if (!c.Solid)
                {
                    continue;
                }
                (Vector3 min, Vector3 max) = c.Bounds();
                float entry = Entry(origin, d, min, max);
                if (entry > 0 && entry <= nearest)
                {
                    nearest = entry;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>Distance along the ray to where it enters the box; -1 for a miss or an origin
        /// inside.</summary>
        static float Entry(Vector3 o, Vector3 d, Vector3 min, Vector3 max)
        {
            bool inside = o.x >= min.x && o.x <= max.x && o.y >= min.y && o.y <= max.y && o.z >= min.z && o.z <= max.z;
            float near = 0, far = float.MaxValue;
            bool crosses = Slab(o.x, d.x, min.x, max.x, ref near, ref far) && Slab(o.y, d.y, min.y, max.y, ref near, ref far) &&
                Slab(o.z, d.z, min.z, max.z, ref near, ref far);
            return crosses && !inside ? near : -1;
        }

        /// <summary>Narrows the ray's span inside the box to its span between one axis' faces; false
        /// once that span is empty.</summary>
        static bool Slab(float origin, float direction, float low, float high, ref float near, ref float far)
        {
            if (Math.Abs(direction) < 1e-9f)
            {
                return origin >= low && origin <= high;
            }
            float t1 = (low - origin) / direction, t2 = (high - origin) / direction;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            EngineHost.ignoredPairs.Add((collider1, collider2));
            EngineHost.ignoredPairs.Add((collider2, collider1));
        }
    }
}
