// Stands in for Unity's 2D physics (no gravity, no collisions): bodies moved by their velocity, forces and drag,
// a hinge that turns its body about the anchor, and collider shapes for point and ray queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum CapsuleDirection2D { Vertical, Horizontal }

    public class Rigidbody2D : Component
    {
        float rot;
        [NonSerialized] Vector2 force;
        [NonSerialized] float torque;

        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float gravityScale { get; set; } = 1;
        // Degrees, not wrapped: follows the transform's z angle (which scripts may write) from the last known value.
        public float rotation
        {
            get => rot += Mathf.DeltaAngle(rot, transform.eulerAngles.z);
            set { rot = value; transform.rotation = Quaternion.Euler(0, 0, value); }
        }

        public void AddForce(Vector2 force) => this.force += force;
        public void AddTorque(float torque) => this.torque += torque;

        /// <summary>One step from the transform's current place; mass and inertia 1. A hinged dynamic body only turns, about its anchor.</summary>
        internal void Integrate(float dt)
        {
            var t = transform;
            var start = t.position;
            float angle = rotation;
            bool dynamic = bodyType == RigidbodyType2D.Dynamic;
            var hinge = dynamic ? GetComponents<HingeJoint2D>().FirstOrDefault(h => h.enabled) : null;
            var anchor = hinge ? t.TransformPoint(hinge.anchor) : default;
            if (dynamic)
            {
                if (hinge) torque += (start.x - anchor.x) * force.y - (start.y - anchor.y) * force.x;
                else velocity += force * dt;
                angularVelocity += torque * Mathf.Rad2Deg * dt;
                velocity *= 1 / (1 + dt * drag);
                angularVelocity *= 1 / (1 + dt * angularDrag);
            }
            if (angularVelocity != 0)
            {
                rot = angle + angularVelocity * dt;
                t.rotation = Quaternion.Euler(0, 0, rot);
            }
            if (hinge)
            {
                var moved = anchor - t.TransformPoint(hinge.anchor);
                t.position += new Vector3(moved.x, moved.y, 0);
            }
            else if (velocity.x != 0 || velocity.y != 0)
                t.position = new Vector3(start.x + velocity.x * dt, start.y + velocity.y * dt, start.z);
        }

        internal void ClearForces()
        {
            force = Vector2.zero;
            torque = 0;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        /// <summary>Whether a point in local space, offset removed, lies in the shape.</summary>
        internal abstract bool Inside(Vector2 p);
        /// <summary>The shape as discs (centre in local space without offset, radius; corners have radius 0) whose hull it is.</summary>
        internal abstract IEnumerable<(Vector2 centre, float radius)> Hull { get; }

        public Bounds bounds
        {
            get
            {
                var m = transform.localToWorldMatrix;
                Vector3 a = m.MultiplyVector(Vector3.right), b = m.MultiplyVector(Vector3.up);
                float rx = Mathf.Sqrt(a.x * a.x + b.x * b.x), ry = Mathf.Sqrt(a.y * a.y + b.y * b.y);
                float x0 = float.PositiveInfinity, y0 = x0, x1 = -x0, y1 = -x0, z = transform.position.z;
                foreach (var (c, r) in Hull)
                {
                    var w = m.MultiplyPoint3x4(c + offset);
                    x0 = Mathf.Min(x0, w.x - r * rx); x1 = Mathf.Max(x1, w.x + r * rx);
                    y0 = Mathf.Min(y0, w.y - r * ry); y1 = Mathf.Max(y1, w.y + r * ry);
                }
                return x0 > x1 ? new Bounds(transform.position, Vector3.zero) : new Bounds(new Vector3((x0 + x1) / 2, (y0 + y1) / 2, z), new Vector3(x1 - x0, y1 - y0, 0));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            var s = transform.lossyScale;
            if (s.x == 0 || s.y == 0) return false;
            var p = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return Inside(new Vector2(p.x, p.y) - offset);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        internal override bool Inside(Vector2 p) => Mathf.Abs(p.x) <= size.x / 2 && Mathf.Abs(p.y) <= size.y / 2;
        internal override IEnumerable<(Vector2, float)> Hull
        {
            get { var h = size / 2; return new[] { (h, 0f), (new Vector2(-h.x, h.y), 0f), (h * -1, 0f), (new Vector2(h.x, -h.y), 0f) }; }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override bool Inside(Vector2 p) => p.sqrMagnitude <= radius * radius;
        internal override IEnumerable<(Vector2, float)> Hull => new[] { (Vector2.zero, radius) };
    }

    /// <summary>A box with round ends along its long axis (direction); no longer than wide, it is a circle.</summary>
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(0.5f, 1);
        public CapsuleDirection2D direction { get; set; } = CapsuleDirection2D.Vertical;
        bool vertical => direction == CapsuleDirection2D.Vertical;
        float radius => (vertical ? size.x : size.y) / 2;
        Vector2 end => (vertical ? Vector2.up : Vector2.right) * Mathf.Max((vertical ? size.y : size.x) / 2 - radius, 0);
        internal override bool Inside(Vector2 p)
        {
            var e = end;
            var onAxis = vertical ? new Vector2(0, Mathf.Clamp(p.y, -e.y, e.y)) : new Vector2(Mathf.Clamp(p.x, -e.x, e.x), 0);
            return (p - onAxis).sqrMagnitude <= radius * radius;
        }
        internal override IEnumerable<(Vector2, float)> Hull => new[] { (end, radius), (end * -1, radius) };
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new(-0.5f, -0.5f), new(0.5f, -0.5f), new(0.5f, 0.5f), new(-0.5f, 0.5f) };
        internal override bool Inside(Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 a = points[i], b = points[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < a.x + (p.y - a.y) * (b.x - a.x) / (b.y - a.y)) inside = !inside;
            }
            return inside;
        }
        internal override IEnumerable<(Vector2, float)> Hull => points.Select(p => (p, 0f));
    }

    public class Joint2D : Behaviour { }

    public class HingeJoint2D : Joint2D
    {
        public Vector2 anchor { get; set; }
        // Unity works this out when the joint is made; here it is kept as the scene's builder sets it.
        public float referenceAngle { get; set; }
        /// <summary>Degrees, growing clockwise as Unity's 2D hinge reports it.</summary>
        public float jointAngle
        {
            get
            {
                var body = GetComponent<Rigidbody2D>();
                return -(body ? body.rotation : 0) - referenceAngle;
            }
        }
    }

    public class SpringJoint2D : Joint2D { }

    public class Collision2D
    {
        /// <summary>Settable for the stand-in only: the host fills it in before sending OnCollisionEnter2D.</summary>
        public Vector2 relativeVelocity { get; set; }
    }

    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance) { this.collider = collider; this.point = point; this.distance = distance; }
        public Collider2D collider { get; }
        public Transform transform => collider ? collider.transform : null;
        public Vector2 point { get; }
        public float distance { get; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        // Unity's default mask for queries: every layer but Ignore Raycast (2).
        const int DefaultRaycastLayers = ~(1 << 2);

        static IEnumerable<Collider2D> Colliders(int layerMask) => Engine.components.OfType<Collider2D>()
            .Where(c => c.enabled && c.gameObject.activeInHierarchy && !c.gameObject.IsAsset && (layerMask & 1 << c.gameObject.layer) != 0);

        /// <summary>The collider containing the point; nearest a camera looking toward +z (smallest z) first.</summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).OrderBy(c => c.transform.position.z).FirstOrDefault(c => c.OverlapPoint(point));

        /// <summary>Meets the ray with each collider's plane (its transform's z); the nearest hit along the ray.</summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var best = default(RaycastHit2D);
            if (ray.direction.z == 0) return best;
            foreach (var c in Colliders(layerMask).ToList())
            {
                float t = (c.transform.position.z - ray.origin.z) / ray.direction.z;
                if (t < 0 || t > distance || best.collider != null && t >= best.distance) continue;
                var p = ray.GetPoint(t);
                if (c.OverlapPoint(p)) best = new RaycastHit2D(c, p, t);
            }
            return best;
        }

        internal static void Step(float dt)
        {
            foreach (var rb in Engine.components.OfType<Rigidbody2D>().ToList())
            {
                if (rb.gameObject.activeInHierarchy && !rb.gameObject.IsAsset && rb.bodyType != RigidbodyType2D.Static) rb.Integrate(dt);
                rb.ClearForces();
            }
        }
    }
}
