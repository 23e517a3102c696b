// Stand-in for UnityEngine: Resources and the asset types (text, sprites, textures, sounds, materials).
// Art and sound are blank placeholders named after their path; no sprite ships, so a sprite answers null, as Unity's
// Load does for a missing asset (the game tests its optional sprites for null).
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
        public static void UnloadUnusedAssets() { }

        static Object Make(string path, Type type)
        {
            var text = textExtensions.Select(e => Path.Combine(Folder, path + e)).FirstOrDefault(File.Exists);
            if (text != null && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(text));
            var prefab = Path.Combine(Folder, path + ".prefab");
            if (File.Exists(prefab) && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                var go = LoadPrefab(path, File.ReadAllLines(prefab));
                return type == typeof(Object) || type == typeof(GameObject) ? go : (Object)go.GetComponent(type);
            }
            if (type == typeof(TextAsset) || type == typeof(Sprite)) return null;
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

        /// <summary>A prefab file: one line a component type; a leading "Child/" path puts the line on that child object (made
        /// when first named); "tag = T" and "layer = L" set the object's tag and layer, "active = false" leaves it inactive; "Type.field = a, b" points that field at
        /// the children named a, b (".." the parent; a GameObject, an array of them, or the child's component of the field's type; "@Path" names another
        /// prefab under Resources, an asset outside the object; a Sprite array's "@a, @b" are blank sprites of those names, as no art ships),
        /// "Type.list = path:Type.Method" adds to an NGUI call list (a button's onClick) the call of that method of the component at that path, and
        /// "Type.field = value" sets a value field or property ('text', a number, true, an enum's name, a Vector2 "(x, y)"). Then the serialized fields still empty are filled.</summary>
        static GameObject LoadPrefab(string path, string[] text)
        {
            var root = new GameObject(Path.GetFileName(path), true);
            GameObject At(GameObject from, IEnumerable<string> names)
            {
                foreach (var n in names.Select(x => x.Trim()).Where(x => x.Length > 0))
                {
                    var t = n == ".." ? from.transform.parent : from.transform.Find(n);
                    if (t == null) { t = new GameObject(n).transform; t.SetParent(from.transform, false); }
                    from = t.gameObject;
                }
                return from;
            }
            var added = new List<Component>();
            var lines = text.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).Select(l =>
            {
                int eq = l.IndexOf('='), cut = (eq < 0 ? l : l.Substring(0, eq)).LastIndexOf('/');
                return (go: At(root, l.Substring(0, cut + 1).Split('/')), spec: l.Substring(cut + 1).Trim());
            }).ToArray();
            foreach (var (go, spec) in lines.Where(l => !l.spec.Contains("=")))
                added.Add(go.AddComponent(FindType(spec) ?? throw new InvalidOperationException("prefab " + path + ": no component type " + spec)));
            foreach (var (go, spec) in lines.Where(l => l.spec.Contains("=")))
            {
                var pair = spec.Split(new[] { '=' }, 2);
                var member = pair[0].Trim().Split('.');
                var value = pair[1].Trim();
                if (member[0] == "tag") { go.tag = value; continue; }
                if (member[0] == "layer") { go.layer = LayerMask.NameToLayer(value); continue; }
                if (member[0] == "active") { go.SetActive(bool.Parse(value)); continue; }
                var component = go.GetComponent(FindType(member[0]));
                var field = component.GetType().GetField(member[1], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                var property = field == null ? component.GetType().GetProperty(member[1]) : null;
                var valueType = field?.FieldType ?? property.PropertyType;
                if (valueType == typeof(List<EventDelegate>))
                {
                    var call = value.Split(':');
                    var method = call[1].Split('.');
                    ((List<EventDelegate>)property.GetValue(component)).Add(new EventDelegate((MonoBehaviour)At(go, call[0].Split('/')).GetComponent(FindType(method[0])), method[1]));
                    continue;
                }
                if (valueType == typeof(string) || valueType.IsPrimitive || valueType.IsEnum || valueType == typeof(Vector2))
                {
                    var xy = value.Trim('(', ')').Split(',');
                    var v = valueType == typeof(string) ? value.Trim('\'') : valueType.IsEnum ? Enum.Parse(valueType, value)
                        : valueType == typeof(Vector2) ? new Vector2(float.Parse(xy[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture))
                        : Convert.ChangeType(value, valueType, System.Globalization.CultureInfo.InvariantCulture);
                    if (field != null) field.SetValue(component, v); else property.SetValue(component, v);
                    continue;
                }
                if (valueType == typeof(Sprite[])) { field.SetValue(component, value.Split(',').Select(n => new Sprite { name = n.Trim().TrimStart('@') }).ToArray()); continue; }
                var children = value.Split(',').Select(n => n.Trim().StartsWith("@") ? Load<GameObject>(n.Trim().Substring(1)) : At(go, n.Split('/'))).ToArray();
                field.SetValue(component, field.FieldType.IsArray ? children
                    : typeof(Component).IsAssignableFrom(field.FieldType) ? children[0].GetComponent(field.FieldType) : (object)children[0]);
            }
            foreach (var c in added) PlayerLoop.FillFields(c, 0);
            return root;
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

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public partial class Texture2D : Texture
    {
        byte[] image = new byte[0];
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public Texture2D() : this(2, 2) { }
        public bool LoadImage(byte[] data) { image = data ?? new byte[0]; return true; }
        public byte[] EncodeToPNG() { return image; }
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
        public float pixelsPerUnit { get; set; } = 100;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
    }

    public partial class AudioClip : Object
    {
        public float length { get; set; }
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
        public int renderQueue { get; set; }
        public void SetColor(string name, Color c) { props[name] = c; if (name == "_Color") color = c; }
        public void SetFloat(string name, float f) { props[name] = f; }
        public void SetTextureOffset(string name, Vector2 offset) { props[name + "_ST"] = offset; if (name == "_MainTex") mainTextureOffset = offset; }
    }

    public partial class Mesh : Object { }
    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
    }

    public partial class AssetBundle : Object
    {
        public void Unload(bool unloadAllLoadedObjects) { }
        public Object[] LoadAllAssets() { return new Object[0]; }
        public Object[] LoadAllAssets(Type type) { return new Object[0]; }
    }
}
