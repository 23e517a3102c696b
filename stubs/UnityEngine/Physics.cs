// Stand-in for UnityEngine 2D physics: state holders only, no simulation. Queries find nothing;
// collisions and triggers reach a component only when the host or a test delivers them (Physics2D.Deliver).
using System;
using System.Collections.Generic;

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
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) { return new RaycastHit2D(); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth) { return new RaycastHit2D(); }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) { return new RaycastHit2D(); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) { return null; }

        /// <summary>Delivers a physics message (OnTriggerEnter2D, OnCollisionEnter2D, ...) to every component of the object, as the engine does.</summary>
        public static void Deliver(GameObject target, string message, object argument)
        {
            if (target != null && target.activeInHierarchy) target.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
        }
    }

    public static partial class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -5) { hit = new RaycastHit(); return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -5) { return false; }
    }
}
