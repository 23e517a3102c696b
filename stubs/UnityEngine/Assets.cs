// Stand-in for UnityEngine: Resources and the asset types (text, sprites, textures, sounds, materials).
// Art and sound are blank placeholders named after their path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly string[] textExtensions = { ".txt", ".csv", ".json", ".bytes", ".xml", ".tsv" };
        /// <summary>The folder holding the game's Resources (copied beside the program).</summary>
        public static string Folder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static void ClearCache() { cache.Clear(); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((path, type), out var hit) && hit != null) return hit;
            var obj = Make(path, type);
            if (obj != null) obj.name = Path.GetFileName(path);
            cache[(path, type)] = obj;
            return obj;
        }
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        public static Object[] LoadAll(string path) { return new Object[0]; }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load<T>(path), isDone = true }; }
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path), isDone = true }; }
        public static void UnloadUnusedAssets() { }
        public static void UnloadAsset(Object o) { }

        static Object Make(string path, Type type)
        {
            var text = textExtensions.Select(e => Path.Combine(Folder, path + e)).FirstOrDefault(File.Exists);
            if (text != null && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(text));
            var prefab = Path.Combine(Folder, path + ".prefab");
            if (File.Exists(prefab) && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                // One line a component type; "Type.field = a, b" gives that GameObject (array) field children named a, b.
                var lines = File.ReadAllLines(prefab).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray();
                var go = PlayerLoop.Fill(new GameObject(Path.GetFileName(path), true), lines.Where(l => !l.Contains("=")).Select(l =>
                    FindType(l) ?? throw new InvalidOperationException("prefab " + path + ": no component type " + l)));
                foreach (var line in lines.Where(l => l.Contains("=")))
                {
                    var spec = line.Split('=');
                    var member = spec[0].Trim().Split('.');
                    var component = go.GetComponent(FindType(member[0]));
                    var field = component.GetType().GetField(member[1], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                    var children = spec[1].Split(',').Select(n => { var g = new GameObject(n.Trim()); g.transform.SetParent(go.transform, false); return g; }).ToArray();
                    field.SetValue(component, field.FieldType.IsArray ? (object)children : children[0]);
                }
                return type == typeof(Object) || type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
            }
            if (type == typeof(TextAsset)) return null;
            if (type == typeof(Object) || type == typeof(GameObject)) return new GameObject(Path.GetFileName(path), true);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(Path.GetFileName(path), true);
                if (type == typeof(Transform)) return go.transform;
                var c = go.AddComponent(type);
                PlayerLoop.FillFields(c, 0);
                return c;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return ScriptableObject.CreateInstance(type);
            if (type.IsAbstract) return null;
            return (Object)Activator.CreateInstance(type, true);
        }

        internal static Type FindType(string name)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = a.GetType(name, false);
                if (t != null) return t;
            }
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch { continue; }
                var t = types.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null) return t;
            }
            return null;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public partial class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(byte[] data) { this.data = data; }
        public string text
        {
            get
            {
                var s = System.Text.Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        public byte[] bytes { get { return data; } }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public partial class Texture2D : Texture
    {
        byte[] image = new byte[0];
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public Texture2D() : this(2, 2) { }
        public bool LoadImage(byte[] data) { image = data ?? new byte[0]; return true; }
        public byte[] EncodeToPNG() { return image; }
        public byte[] EncodeToJPG(int quality = 75) { return image; }
        public void Apply() { }
        public void SetPixel(int x, int y, Color c) { }
        public Color GetPixel(int x, int y) { return Color.clear; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public bool Resize(int w, int h) { width = w; height = h; return true; }
        public static Texture2D whiteTexture { get { return new Texture2D(4, 4); } }
        public static Texture2D blackTexture { get { return new Texture2D(4, 4); } }
    }

    public partial class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
    }

    public partial class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
        public Vector2 pivot { get; set; }
        public float pixelsPerUnit { get; set; } = 100;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public partial class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get { return (int)(length * frequency); } }
        public int frequency { get { return 44100; } }
        public int channels { get { return 2; } }
        public bool LoadAudioData() { return true; }
    }

    public partial class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public partial class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
        public Material() { }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; }
        public void SetColor(string name, Color c) { props[name] = c; if (name == "_Color") color = c; }
        public Color GetColor(string name) { return props.TryGetValue(name, out var v) ? (Color)v : color; }
        public void SetFloat(string name, float f) { props[name] = f; }
        public float GetFloat(string name) { return props.TryGetValue(name, out var v) ? (float)v : 0f; }
        public void SetInt(string name, int i) { props[name] = i; }
        public void SetTextureOffset(string name, Vector2 offset) { props[name + "_ST"] = offset; if (name == "_MainTex") mainTextureOffset = offset; }
        public void SetTexture(string name, Texture t) { props[name] = t; if (name == "_MainTex") mainTexture = t; }
        public Texture GetTexture(string name) { return props.TryGetValue(name, out var v) ? (Texture)v : mainTexture; }
        public void SetVector(string name, Vector4 v) { props[name] = v; }
        public bool HasProperty(string name) { return true; }
    }

    public partial class Font : Object { }

    public partial class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public void CombineMeshes(CombineInstance[] combine) { }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { }
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
        public void Clear() { }
    }
    public struct Matrix4x4
    {
        public static Matrix4x4 identity { get { return new Matrix4x4(); } }
    }
    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
        public int subMeshIndex { get; set; }
    }

    public partial class AssetBundle : Object
    {
        public T LoadAsset<T>(string name) where T : Object { return Resources.Load<T>(name); }
        public Object LoadAsset(string name) { return Resources.Load(name); }
        public Object LoadAsset(string name, Type type) { return Resources.Load(name, type); }
        public void Unload(bool unloadAllLoadedObjects) { }
        public string[] GetAllAssetNames() { return new string[0]; }
        public Object[] LoadAllAssets() { return new Object[0]; }
        public Object[] LoadAllAssets(Type type) { return new Object[0]; }
        public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle(); }
        public static AssetBundle LoadFromFile(string path) { return new AssetBundle(); }
    }
}
