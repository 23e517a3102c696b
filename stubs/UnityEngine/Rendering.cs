// Stand-in for UnityEngine rendering, audio and animation: state holders only (nothing is drawn or heard).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public partial class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public Material material { get { return sharedMaterial ?? (sharedMaterial = new Material()); } set { sharedMaterial = value; } }
        public Material sharedMaterial { get; set; }
        public Material[] materials { get { return new[] { material }; } set { if (value.Length > 0) material = value[0]; } }
        public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }
    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        public SpriteDrawMode drawMode { get; set; }
        public override Bounds bounds { get { var s = transform.lossyScale; return new Bounds(transform.position, sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, s)); } }
    }

    public partial class LineRenderer : Renderer
    {
        readonly List<Vector3> points = new List<Vector3>();
        public int positionCount { get { return points.Count; } set { while (points.Count < value) points.Add(Vector3.zero); if (points.Count > value) points.RemoveRange(value, points.Count - value); } }
        public int numPositions { get { return positionCount; } set { positionCount = value; } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
        public void SetPositions(Vector3[] positions) { points.Clear(); points.AddRange(positions); }
        public float startWidth { get; set; }
        public float endWidth { get; set; }
        public Color startColor { get; set; }
        public Color endColor { get; set; }
        public bool useWorldSpace { get; set; } = true;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }
    public partial class TrailRenderer : Renderer { public float time { get; set; } public void Clear() { } }
    public partial class MeshRenderer : Renderer { }
    public partial class MeshFilter : Component { public Mesh mesh { get; set; } = new Mesh(); public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }

    public partial class Camera : Behaviour
    {
        public static Camera main { get { var go = GameObject.FindGameObjectWithTag("MainCamera"); return go != null ? go.GetComponent<Camera>() : null; } }
        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }
        public Color backgroundColor { get; set; }
        public float orthographicSize { get; set; } = 3.2f;
        public bool orthographic { get; set; } = true;
        public float fieldOfView { get; set; } = 60;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        float UnitsPerPixel { get { return orthographicSize * 2 / Screen.height; } }
        public Vector3 WorldToScreenPoint(Vector3 p) { var d = p - transform.position; return new Vector3(d.x / UnitsPerPixel + Screen.width / 2f, d.y / UnitsPerPixel + Screen.height / 2f, d.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return transform.position + new Vector3((p.x - Screen.width / 2f) * UnitsPerPixel, (p.y - Screen.height / 2f) * UnitsPerPixel, p.z); }
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), Vector3.forward); }
        public void Render() { }
    }

    public partial class Skybox : Behaviour { public Material material { get; set; } }
    public partial class Light : Behaviour { public Color color { get; set; } public float intensity { get; set; } }

    public partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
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
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public float time { get { return startedAt < 0 ? 0 : Time.unscaledTime - startedAt; } set { startedAt = Time.unscaledTime - value; } }
        public bool isPlaying { get { return startedAt >= 0 && !paused && (loop || clip == null || Time.unscaledTime - startedAt < clip.length); } }
        public void Play() { startedAt = Time.unscaledTime; paused = false; }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { }
        public void Stop() { startedAt = -1; paused = false; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1f) { }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; set; }
        public float length { get; set; }
        public int shortNameHash { get; set; }
        public int fullPathHash { get; set; }
        public bool IsName(string name) { return false; }
    }
    public partial class RuntimeAnimatorController : Object { }
    public partial class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public string CurrentState { get; private set; }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { CurrentState = stateName; }
        public void CrossFade(string stateName, float duration, int layer = -1) { CurrentState = stateName; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { normalizedTime = 1f }; }
        public static int StringToHash(string name) { return name.GetHashCode(); }
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public partial class AnimationClip : Object { public float length { get; set; } public WrapMode wrapMode { get; set; } }
    public partial class AnimationState
    {
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float length { get; set; }
        public string name { get; set; }
        public WrapMode wrapMode { get; set; }
    }
    public partial class Animation : Behaviour, System.Collections.IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool isPlaying { get { return playing != null; } }
        public AnimationState this[string name] { get { if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name }; return s; } }
        public bool Play() { playing = clip != null ? clip.name : ""; Finish(); return true; }
        public bool Play(string name) { playing = name; Finish(); return true; }
        public void CrossFade(string name, float fadeLength = 0.3f) { Play(name); }
        public void Stop() { playing = null; }
        public void Stop(string name) { playing = null; }
        public bool IsPlaying(string name) { return playing == name; }
        public void Rewind() { }
        public void Sample() { }
        public System.Collections.IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }
        void Finish() { var p = playing; Invoke0(() => { if (playing == p) playing = null; }); }
        void Invoke0(Action a) { PlayerLoop.Post(a); }
    }

    public partial class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }
        public bool isPaused { get { return false; } }
        public bool loop { get; set; }
        public float duration { get { return 1f; } }
        public int particleCount { get { return 0; } }
        public void Play(bool withChildren = true) { playing = true; }
        public void Stop(bool withChildren = true) { playing = false; }
        public void Pause(bool withChildren = true) { playing = false; }
        public void Clear(bool withChildren = true) { }
        public void Simulate(float t, bool withChildren = true, bool restart = true) { }
        public void Emit(int count) { }
        public bool IsAlive(bool withChildren = true) { return playing; }
        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(); } }
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem s) { system = s; }
            public bool loop { get { return system.loop; } set { system.loop = value; } }
            public MinMaxGradient startColor { get; set; }
            public MinMaxCurve startSize { get; set; }
            public MinMaxCurve startLifetime { get; set; }
            public MinMaxCurve startSpeed { get; set; }
            public float duration { get { return 1f; } set { } }
            public float simulationSpeed { get; set; }
        }
        public struct EmissionModule { public bool enabled { get; set; } public MinMaxCurve rateOverTime { get; set; } }
        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public MinMaxCurve(float c) { constant = c; }
            public static implicit operator MinMaxCurve(float c) { return new MinMaxCurve(c); }
        }
        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public MinMaxGradient(Color c) { color = c; }
            public static implicit operator MinMaxGradient(Color c) { return new MinMaxGradient(c); }
        }
    }
    public partial class ParticleSystemRenderer : Renderer { }

    public partial struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }
    public partial class AnimationCurve
    {
        public Keyframe[] keys { get; set; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public static AnimationCurve Linear(float ts, float vs, float te, float ve) { return new AnimationCurve(new Keyframe(ts, vs), new Keyframe(te, ve)); }
        public static AnimationCurve EaseInOut(float ts, float vs, float te, float ve) { return Linear(ts, vs, te, ve); }
        public float Evaluate(float t)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, t));
            return keys[keys.Length - 1].value;
        }
    }

    public static class Graphics
    {
        public static Rendering.GraphicsTier activeTier { get; set; }
        public static void Blit(Texture source, RenderTexture dest) { }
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
    public static class GL { public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { } }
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
