// Stand-in for UnityEngine rendering, audio and animation: state holders only (nothing is drawn or heard).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material material { get { return sharedMaterial ?? (sharedMaterial = new Material()); } set { sharedMaterial = value; } }
        public Material sharedMaterial { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;
        public override Bounds bounds { get { var s = transform.lossyScale; return new Bounds(transform.position, sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, s)); } }
    }

    public partial class LineRenderer : Renderer
    {
        readonly List<Vector3> points = new List<Vector3> { Vector3.zero, Vector3.zero };
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
    }

    public partial class Camera : Behaviour
    {
        public static Camera main { get { var go = GameObject.FindGameObjectWithTag("MainCamera"); return go != null ? go.GetComponent<Camera>() : null; } }
        public Color backgroundColor { get; set; }
        public float orthographicSize { get; set; } = 3.2f;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        float UnitsPerPixel { get { return orthographicSize * 2 / Screen.height; } }
        public Vector3 WorldToScreenPoint(Vector3 p) { var d = p - transform.position; return new Vector3(d.x / UnitsPerPixel + Screen.width / 2f, d.y / UnitsPerPixel + Screen.height / 2f, d.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return transform.position + new Vector3((p.x - Screen.width / 2f) * UnitsPerPixel, (p.y - Screen.height / 2f) * UnitsPerPixel, p.z); }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), Vector3.forward); }
        public void Render() { }
    }

    public partial class Skybox : Behaviour { public Material material { get; set; } }

    public partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    /// <summary>An audio source: it keeps what plays and for how long (a clip's length, in game time); nothing is heard.</summary>
    public partial class AudioSource : Behaviour
    {
        float startedAt = -1;
        bool paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get { return startedAt < 0 ? 0 : Time.unscaledTime - startedAt; } set { startedAt = Time.unscaledTime - value; } }
        public bool isPlaying { get { return startedAt >= 0 && !paused && (loop || clip == null || Time.unscaledTime - startedAt < clip.length); } }
        public void Play() { startedAt = Time.unscaledTime; paused = false; }
        public void Play(ulong delay) { Play(); }
        public void Stop() { startedAt = -1; paused = false; }
    }

    public partial class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public string CurrentState { get; private set; }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { CurrentState = stateName; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
    }

    public partial class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying { get { return playing; } }
        public bool loop { get; set; }
        public void Play(bool withChildren = true) { playing = true; }
        public void Stop(bool withChildren = true) { playing = false; }
        public MainModule main { get { return new MainModule(this); } }
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem s) { system = s; }
            public bool loop { get { return system.loop; } set { system.loop = value; } }
        }
    }

    public static class Graphics
    {
        public static Rendering.GraphicsTier activeTier { get; set; }
    }
    public static class GeometryUtility
    {
        /// <summary>The camera's view as four planes (left, right, bottom, top) of its orthographic box.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var c = camera.transform.position; float h = camera.orthographicSize, w = h * camera.aspect;
            return new[] { new Plane(Vector3.right, c - new Vector3(w, 0, 0)), new Plane(Vector3.left, c + new Vector3(w, 0, 0)),
                           new Plane(Vector3.up, c - new Vector3(0, h, 0)), new Plane(Vector3.down, c + new Vector3(0, h, 0)) };
        }
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var p in planes)
            {
                var n = p.normal; var e = bounds.extents;
                float r = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
                if (Vector3.Dot(n, bounds.center) + p.distance + r < 0) return false;
            }
            return true;
        }
    }
    public struct Plane
    {
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
        public bool Raycast(Ray ray, out float enter) { float d = Vector3.Dot(ray.direction, normal); enter = d == 0 ? 0 : -(Vector3.Dot(ray.origin, normal) + distance) / d; return d != 0 && enter > 0; }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsTier { Tier1, Tier2, Tier3 }
}
