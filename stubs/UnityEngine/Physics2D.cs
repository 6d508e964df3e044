/*
 * Plain stand-in for the Unity engine's 2D physics: circle and box colliders, the rigidbody flags
 * the game sets, overlap queries over the enabled colliders on active objects filtered by layer
 * mask (an object once destroyed is not found, though it goes at the end of the frame), and
 * Separate, a minimal contact step that pushes overlapping dynamic circles apart. Shapes are
 * axis-aligned: rotation is ignored, scale is applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>The world centre: the position plus the offset scaled like the object.</summary>
        internal Vector2 Center
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
            }
        }

        // The point of this collider nearest to p; a plain collider is a point.
        internal virtual Vector2 Closest(Vector2 p) { return Center; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }
        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 c = Center, d = p - c;
            float r = WorldRadius;
            return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Closest(Vector2 p)
        {
            Vector3 s = transform.lossyScale;
            Vector2 c = Center;
            float hx = Math.Abs(size.x * s.x) / 2f, hy = Math.Abs(size.y * s.y) / 2f;
            return new Vector2(Mathf.Clamp(p.x, c.x - hx, c.x + hx), Mathf.Clamp(p.y, c.y - hy, c.y + hy));
        }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public float mass = 1f;
    }

    public static class Physics2D
    {
        public const int AllLayers = -1;

        static IEnumerable<Collider2D> Live(int layerMask)
        {
            return Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && !Engine.Doomed(c));
        }

        static bool InCircle(Collider2D c, Vector2 p, float r) { return (c.Closest(p) - p).sqrMagnitude <= r * r; }

        static bool InBox(Collider2D c, Vector2 min, Vector2 max)
        {
            // The box point nearest the collider's centre, then the collider point nearest that:
            // the shapes meet when the latter lies in the box.
            Vector2 q = new Vector2(Mathf.Clamp(c.Center.x, min.x, max.x), Mathf.Clamp(c.Center.y, min.y, max.y));
            Vector2 k = c.Closest(q);
            return k.x >= min.x && k.x <= max.x && k.y >= min.y && k.y <= max.y;
        }

        static int Fill(IEnumerable<Collider2D> found, Collider2D[] results)
        {
            int n = 0;
            foreach (var c in found) { if (n >= results.Length) break; results[n++] = c; }
            return n;
        }

        static IEnumerable<Collider2D> Circle(Vector2 p, float r, int mask) { return Live(mask).Where(c => InCircle(c, p, r)); }
        static IEnumerable<Collider2D> Area(Vector2 a, Vector2 b, int mask)
        {
            Vector2 min = new Vector2(Math.Min(a.x, b.x), Math.Min(a.y, b.y)), max = new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y));
            return Live(mask).Where(c => InBox(c, min, max));
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = AllLayers) { return Circle(point, radius, layerMask).FirstOrDefault(); }
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = AllLayers) { return Fill(Circle(point, radius, layerMask), results); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = AllLayers) { return Circle(point, 0f, layerMask).FirstOrDefault(); }
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = AllLayers) { return Area(point - size / 2f, point + size / 2f, layerMask).FirstOrDefault(); }
        public static int OverlapBoxNonAlloc(Vector2 point, Vector2 size, float angle, Collider2D[] results, int layerMask = AllLayers) { return Fill(Area(point - size / 2f, point + size / 2f, layerMask), results); }
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = AllLayers) { return Area(pointA, pointB, layerMask).FirstOrDefault(); }
        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask = AllLayers) { return Fill(Area(pointA, pointB, layerMask), results); }

        /// <summary>
        /// One contact step: each pair of overlapping solid circles is pushed apart along the line
        /// between their centres. A body that is kinematic, or a circle with no Rigidbody2D, does
        /// not move; two dynamic bodies share the push by the other's share of the mass.
        /// </summary>
        public static void Separate()
        {
            var circles = Object.FindObjectsOfType<CircleCollider2D>().Where(c => c.enabled && !c.isTrigger).ToArray();
            var bodies = circles.Select(c => c.GetComponentsInParent<Rigidbody2D>().FirstOrDefault()).ToArray();
            for (int i = 0; i < circles.Length; i++)
                for (int j = i + 1; j < circles.Length; j++)
                {
                    CircleCollider2D a = circles[i], b = circles[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    bool ma = ra != null && !ra.isKinematic, mb = rb != null && !rb.isKinematic;
                    if (!ma && !mb || ra != null && ra == rb) continue;
                    Vector2 d = b.Center - a.Center;
                    float dist = d.magnitude, overlap = a.WorldRadius + b.WorldRadius - dist;
                    if (overlap <= 0f) continue;
                    Vector2 n = dist > 1e-5f ? d / dist : new Vector2(1f, 0f);
                    float shareA = !mb ? 1f : !ma ? 0f : rb.mass / (ra.mass + rb.mass);
                    if (ma) ra.transform.position -= (Vector3)(n * (overlap * shareA));
                    if (mb) rb.transform.position += (Vector3)(n * (overlap * (1f - shareA)));
                }
        }
    }
}
