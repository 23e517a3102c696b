// Stand-in for UnityEngine 2D physics: state holders only, no simulation (nothing moves a body). Line, ray and point
// queries answer from the active colliders' bounds and layers; collisions and triggers reach a component only when
// the host or a test delivers them (Physics2D.Contact).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public partial class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public RigidbodyType2D bodyType { get; set; }
        public bool simulated { get; set; } = true;
        public bool freezeRotation { get; set; }
        public bool fixedAngle { get { return freezeRotation; } set { freezeRotation = value; } }
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) { velocity += mode == ForceMode2D.Impulse ? force / mass : force * Time.fixedDeltaTime / mass; }
        public void AddTorque(float torque) { }
    }

    public partial class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, Vector3.zero); } }
        public bool OverlapPoint(Vector2 point) { var b = bounds; return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y; }
    }
    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public override Bounds bounds { get { var s = transform.lossyScale; return new Bounds(transform.position + (Vector3)offset, new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0)); } }
    }
    public partial class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, new Vector3(radius * 2, radius * 2, 0)); } }
    }
    public partial class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }
    public partial class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
    }
    public partial class Collider : Behaviour
    {
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
    public partial class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
    }

    public partial class Collision2D
    {
        public Collider2D collider { get; set; }
        public Collider2D otherCollider { get; set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public static partial class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Linecast(origin, origin + direction.normalized * Math.Min(distance, 100000f), layerMask);
        }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth) { return Raycast(origin, direction, distance, layerMask); }

        /// <summary>The nearest active collider of the layers whose bounds the segment crosses (a collider it starts in, at distance 0).</summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            var best = new RaycastHit2D { distance = float.PositiveInfinity };
            var d = end - start;
            foreach (var c in Colliders(layerMask))
            {
                var b = c.bounds;
                float enter = 0, exit = 1;
                for (int axis = 0; axis < 2; axis++)
                {
                    float o = axis == 0 ? start.x : start.y, v = axis == 0 ? d.x : d.y;
                    float min = axis == 0 ? b.min.x : b.min.y, max = axis == 0 ? b.max.x : b.max.y;
                    if (Math.Abs(v) < 1e-6f) { if (o < min || o > max) exit = -1; continue; }
                    float t0 = (min - o) / v, t1 = (max - o) / v;
                    enter = Math.Max(enter, Math.Min(t0, t1)); exit = Math.Min(exit, Math.Max(t0, t1));
                }
                var distance = enter * d.magnitude;
                if (enter <= exit && distance < best.distance)
                    best = new RaycastHit2D { collider = c, point = start + d * enter, distance = distance, normal = -d.normalized };
            }
            return best;
        }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) { return Colliders(layerMask).FirstOrDefault(c => c.OverlapPoint(point)); }

        static IEnumerable<Collider2D> Colliders(int layerMask) { return Object.FindObjectsOfType<Collider2D>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0); }

        /// <summary>A contact between two objects, as the engine reports one: when either collider is a trigger, OnTriggerEnter2D
        /// then OnTriggerStay2D reach every component of each object (and of the body it is attached to) with the other's
        /// collider; else OnCollisionEnter2D and OnCollisionStay2D with a Collision2D. Its end (end true) sends OnTriggerExit2D or
        /// OnCollisionExit2D the same way. False when a collider is missing or off.</summary>
        public static bool Contact(GameObject a, GameObject b, bool end = false)
        {
            var ca = a.GetComponent<Collider2D>();
            var cb = b.GetComponent<Collider2D>();
            if (ca == null || cb == null || !ca.enabled || !cb.enabled || !a.activeInHierarchy || !b.activeInHierarchy) return false;
            bool trigger = ca.isTrigger || cb.isTrigger;
            foreach (var phase in end ? new[] { "Exit" } : new[] { "Enter", "Stay" })
            {
                Send(ca, trigger ? "OnTrigger" + phase + "2D" : "OnCollision" + phase + "2D", trigger ? (object)cb : new Collision2D { collider = cb, otherCollider = ca });
                Send(cb, trigger ? "OnTrigger" + phase + "2D" : "OnCollision" + phase + "2D", trigger ? (object)ca : new Collision2D { collider = ca, otherCollider = cb });
            }
            return true;
        }

        static void Send(Collider2D own, string message, object argument)
        {
            if (!own.gameObject.activeInHierarchy) return;
            own.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            var body = own.GetComponentInParent<Rigidbody2D>();
            if (body != null && body.gameObject != own.gameObject) body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
        }
    }

    public static partial class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -5) { hit = new RaycastHit(); return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -5) { return false; }
    }
}
