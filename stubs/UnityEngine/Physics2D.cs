// Stand-in for the Unity engine's 2D physics (not the engine): box and circle colliders placed by
// the transform's position, z rotation and lossy scale, the zero-direction raycast, and trigger
// messages for pairs that begin to overlap.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal Vector3 Centre => transform.TransformPoint(offset);
        internal float Angle => transform.rotation.z;
        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;

        // Turns a world point into the collider's own frame, centred, unrotated and unscaled.
        internal Vector3 ToLocal(Vector3 world) => Transform.Rotate(world - Centre, -Angle);

        internal abstract bool Contains(Vector2 point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal Vector2 Half
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(System.Math.Abs(size.x * s.x) / 2, System.Math.Abs(size.y * s.y) / 2);
            }
        }

        internal override bool Contains(Vector2 point)
        {
            Vector3 p = ToLocal(point);
            Vector2 h = Half;
            return System.Math.Abs(p.x) <= h.x && System.Math.Abs(p.y) <= h.y;
        }

        internal Vector3[] Corners()
        {
            Vector2 h = Half;
            return new[] { new Vector3(-h.x, -h.y, 0), new Vector3(h.x, -h.y, 0), new Vector3(h.x, h.y, 0), new Vector3(-h.x, h.y, 0) }
                .Select(c => Centre + Transform.Rotate(c, Angle)).ToArray();
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Abs(s.y));
            }
        }

        internal override bool Contains(Vector2 point) => Vector2.Distance(point, Centre) <= WorldRadius;
    }

    /// <summary>
    /// This stub's Rigidbody2D has no members and only marks which objects Step checks. Unity's
    /// Rigidbody2D carries velocity, mass, body type and forces.
    /// </summary>
    public class Rigidbody2D : Component
    {
    }

    public struct Ray2D
    {
        public Vector2 origin, direction;
        public Ray2D(Vector2 origin, Vector2 direction) { this.origin = origin; this.direction = direction; }
    }

    /// <summary>
    /// Holds only the collider in this stub, while Unity's RaycastHit2D also reports point, normal,
    /// distance and fraction.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider ? collider.transform : null;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static Collider2D[] Colliders() =>
            EnginePlayer.objects.SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.Live).ToArray();

        /// <summary>With a zero direction: the first collider that contains the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            new RaycastHit2D { collider = Colliders().FirstOrDefault(c => c.Contains(origin)) };

        // Pairs of colliders on two objects, at least one with a Rigidbody2D, that begin to overlap
        // send OnTriggerEnter2D(other) to both objects.
        internal static void Step()
        {
            Collider2D[] all = Colliders();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            // This stub has no isTrigger flag and sends only the enter message, once per pair that
            // starts to overlap. Unity raises OnTriggerEnter2D only when at least one collider of
            // the pair is a trigger, and it also sends OnTriggerStay2D and OnTriggerExit2D.
            foreach (Collider2D a in all.Where(c => c.GetComponent<Rigidbody2D>() != null))
                foreach (Collider2D b in all)
                {
                    if (a.gameObject == b.gameObject || !Overlap(a, b)) continue;
                    (Collider2D, Collider2D) pair = a.id < b.id ? (a, b) : (b, a);
                    if (now.Add(pair) && !touching.Contains(pair)) entered.Add(pair);
                }
            touching.Clear();
            touching.UnionWith(now);
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                if (a.Live && b.Live) SendTrigger(a, b);
                if (a.Live && b.Live) SendTrigger(b, a);
            }
        }

        static void SendTrigger(Collider2D to, Collider2D other)
        {
            foreach (MonoBehaviour mb in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
                EnginePlayer.Send(mb, "OnTriggerEnter2D", other);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
                return Vector2.Distance(ca.Centre, cb.Centre) < ca.WorldRadius + cb.WorldRadius;
            if (a is CircleCollider2D) (a, b) = (b, a);
            BoxCollider2D box = (BoxCollider2D)a;
            if (b is CircleCollider2D circle)
            {
                // The box's closest point to the circle's centre lies within the radius.
                Vector3 p = box.ToLocal(circle.Centre);
                Vector2 h = box.Half;
                float dx = System.Math.Max(System.Math.Abs(p.x) - h.x, 0), dy = System.Math.Max(System.Math.Abs(p.y) - h.y, 0);
                return dx * dx + dy * dy < circle.WorldRadius * circle.WorldRadius;
            }
            // Two boxes: no separating axis among the two boxes' own axes.
            BoxCollider2D other = (BoxCollider2D)b;
            Vector3[] ka = box.Corners(), kb = other.Corners();
            foreach (float angle in new[] { box.Angle, other.Angle })
                foreach (Vector3 axis in new[] { new Vector3(1, 0, 0), new Vector3(0, 1, 0) })
                    if (Disjoint(ka, kb, Transform.Rotate(axis, angle))) return false;
            return true;
        }

        static bool Disjoint(Vector3[] ka, Vector3[] kb, Vector2 axis)
        {
            float[] pa = ka.Select(p => p.x * axis.x + p.y * axis.y).ToArray(), pb = kb.Select(p => p.x * axis.x + p.y * axis.y).ToArray();
            return pa.Max() < pb.Min() || pb.Max() < pa.Min();
        }
    }
}
