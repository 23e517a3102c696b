// Stand-in for the Unity engine's player loop: frames, lifecycle messages, coroutines, Invoke, destruction and scenes.
// The host program (or a test) drives it with Step/Run; a frame is 1/30 s of game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 30f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float time)> timedDestroys = new List<(Object, float)>();
        static readonly List<Object> frameEndDestroys = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        static List<GameObject> sceneBuild;
        static string pendingScene;
        internal static List<Action> frameStartActions = new List<Action>();

        class InvokeEntry { public MonoBehaviour owner; public string method; public float due, repeat; }

        /// <summary>Registers a scene: its builder creates the scene's named objects with CreateSceneObject.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; if (!SceneNames.Contains(name)) SceneNames.Add(name); }
        /// <summary>Scene names in build order (index 0 is the first scene).</summary>
        public static readonly List<string> SceneNames = new List<string>();
        public static bool HasScene(string name) { return scenes.ContainsKey(name); }
        public static string ActiveScene { get; private set; } = "";

        /// <summary>Runs the next frame start on the loop's thread (used by stand-ins whose work finishes off the loop).</summary>
        public static void Post(Action action) { lock (frameStartActions) frameStartActions.Add(action); }

        /// <summary>Starts the game as the engine does: [RuntimeInitializeOnLoadMethod] methods, then the first scene.</summary>
        public static void StartGame(string firstScene)
        {
            if (launchStatics == null) launchStatics = GameTypes().SelectMany(t => t.GetFields(StaticFields))
                .Where(f => !f.IsInitOnly && !f.IsLiteral).ToDictionary(f => f, f => f.GetValue(null));
            RunInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
            RequestScene(firstScene);
            LoadSceneNow();
            RunInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
        }

        const System.Reflection.BindingFlags StaticFields = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;

        /// <summary>The game's static fields as they stood at the first launch: a new launch starts from them, as a new process would.</summary>
        static Dictionary<System.Reflection.FieldInfo, object> launchStatics;

        /// <summary>The types of the assemblies built on the engine (the game's).</summary>
        static IEnumerable<Type> GameTypes()
        {
            var engine = typeof(PlayerLoop).Assembly.GetName().Name;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == engine)))
            {
                Type[] types;
                try { types = a.GetTypes(); } catch { continue; }
                foreach (var t in types.Where(t => !t.ContainsGenericParameters)) yield return t;
            }
        }

        static void RunInitializers(RuntimeInitializeLoadType when)
        {
            var flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            foreach (var m in GameTypes().SelectMany(t => t.GetMethods(flags)))
            {
                var attr = (RuntimeInitializeOnLoadMethodAttribute)Attribute.GetCustomAttribute(m, typeof(RuntimeInitializeOnLoadMethodAttribute));
                if (attr != null && attr.loadType == when && m.GetParameters().Length == 0) Safe(() => m.Invoke(null, null));
            }
        }

        /// <summary>Forgets every object, scene and timer, and puts the game's static fields back as they were at launch:
        /// a fresh engine, as a new start of the program (tests start from here).</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); coroutines.Clear(); invokes.Clear(); timedDestroys.Clear(); frameEndDestroys.Clear(); scenes.Clear(); SceneNames.Clear();
            lock (frameStartActions) frameStartActions.Clear();
            pendingScene = null; ActiveScene = ""; sceneBuild = null;
            if (launchStatics != null) foreach (var f in launchStatics) f.Key.SetValue(null, f.Value);
            Time.Reset();
            Input.Reset();
            Resources.ClearCache();
            PlayerPrefs.Reload();
        }

        internal static void Register(GameObject go) { objects.Add(go); if (sceneBuild != null) sceneBuild.Add(go); }
        internal static GameObject[] SceneObjectsForScene() { return SceneObjects().Where(g => g.transform.parent == null).ToArray(); }
        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(o => !o.destroyed && !o.IsAssetTree).ToArray(); }

        // ---- components and activation ----
        internal static Component CreateComponent(GameObject go, Type type)
        {
            if (type == typeof(Transform)) return go.transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            go.components.Add(c);
            return c;
        }

        internal static void AfterAdd(Component c)
        {
            if (c is Behaviour b && c.gameObject.activeInHierarchy && sceneBuild == null) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Messages.Invoke(b, "Awake"); }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Messages.Invoke(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            if (sceneBuild != null) return;
            foreach (var b in go.GetComponents<Behaviour>()) { if (go.activeInHierarchy) Wake(b); }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            foreach (var b in go.GetComponents<Behaviour>())
            {
                if (b.awoken && b.enabled) Messages.Invoke(b, "OnDisable");
                if (b is MonoBehaviour mb) StopCoroutines(mb, c => true);
            }
        }

        // ---- serialized fields: what a scene or prefab would have filled ----
        /// <summary>Creates a scene object: components added, their serialized fields filled, awoken once the scene is built.</summary>
        public static GameObject CreateSceneObject(string name, params Type[] components)
        {
            return Fill(new GameObject(name), components);
        }

        /// <summary>Adds a component with its serialized fields filled, as a scene or prefab would hold it.</summary>
        public static T FillComponent<T>(GameObject go) where T : Component
        {
            return Fill(go, new[] { typeof(T) }).GetComponent<T>();
        }

        /// <summary>Adds the components, then fills their serialized fields (a field may refer to a sibling).</summary>
        internal static GameObject Fill(GameObject go, IEnumerable<Type> components)
        {
            foreach (var c in components.Select(t => go.AddComponent(t)).ToArray()) FillFields(c, 0);
            return go;
        }

        /// <summary>Creates a prefab (an asset, outside the scene): its components added and their serialized fields filled.</summary>
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            return Fill(new GameObject(name, true), components);
        }

        internal static void FillFields(Component c, int depth)
        {
            if (depth > 3) return;
            for (var t = c.GetType(); t != null && t.Assembly != typeof(PlayerLoop).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.IsSerialized(f) || f.GetValue(c) != null) continue;
                    var ft = f.FieldType;
                    // A field named ...Pref / ...Prefab refers to a prefab (an asset outside the scene); any other to a sibling component
                    // of its type, else to a child object (a Transform field always to a child: every object has its own transform).
                    bool prefab = f.Name.EndsWith("pref", StringComparison.OrdinalIgnoreCase) || f.Name.EndsWith("prefab", StringComparison.OrdinalIgnoreCase);
                    if (ft == typeof(GameObject)) f.SetValue(c, prefab ? new GameObject(f.Name, true) : Child(c, f.Name, true));
                    else if (typeof(Component).IsAssignableFrom(ft) && ft != typeof(Transform) && c.GetComponent(ft) is Component sibling && sibling != c) f.SetValue(c, sibling);
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
                    {
                        // A game component that a field refers to waits, inactive, until the game's code turns it on.
                        var g = prefab ? new GameObject(f.Name, true) : Child(c, f.Name, ft.Assembly == typeof(PlayerLoop).Assembly);
                        Component child = ft == typeof(Transform) ? g.transform : g.AddComponent(ft);
                        FillFields(child, depth + 1);
                        f.SetValue(c, child);
                    }
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (ft == typeof(string)) f.SetValue(c, "");
                }
        }

        static GameObject Child(Component parent, string name, bool active)
        {
            var g = new GameObject(name);
            if (!active) g.SetActive(false);
            g.transform.SetParent(parent.transform, false);
            return g;
        }

        // ---- frames ----
        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

        /// <summary>Runs frames until the condition holds (or the frame budget is spent); true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Step();
                if (WWW.InFlight > 0) System.Threading.Thread.Sleep(2);
            }
            return condition();
        }

        public static void Step()
        {
            Action[] posted;
            lock (frameStartActions) { posted = frameStartActions.ToArray(); frameStartActions.Clear(); }
            foreach (var a in posted) Safe(a);
            if (pendingScene != null) LoadSceneNow();
            Time.Advance();

            var behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            foreach (var b in behaviours) if (Live(b) && !b.started) { b.started = true; Messages.Invoke(b, "Start"); }
            foreach (var b in behaviours) if (Live(b) && b.started) Messages.Invoke(b, "FixedUpdate");
            foreach (var b in behaviours) if (Live(b) && b.started) Messages.Invoke(b, "Update");
            RunInvokes();
            RunCoroutines();
            foreach (var b in behaviours) if (Live(b) && b.started) Messages.Invoke(b, "LateUpdate");

            foreach (var (obj, time) in timedDestroys.ToArray())
                if (time <= Time.time) { timedDestroys.Remove((obj, time)); DestroyNow(obj); }
            for (int i = 0; i < frameEndDestroys.Count; i++) DestroyNow(frameEndDestroys[i]);
            frameEndDestroys.Clear();
            Input.EndFrame();
        }

        static bool Live(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }
        static void Safe(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

        // ---- coroutines ----
        internal static void StartCoroutine(Coroutine co)
        {
            coroutines.Add(co);
            co.Advance();
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToArray()) c.Stop();
        }
        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.Stop(); continue; }
                co.Advance();
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour owner, string method) { return invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method)); }
        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.due > Time.time || !invokes.Contains(i)) continue;
                if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
                Messages.Invoke(i.owner, i.method);
            }
        }

        // ---- destruction ----
        internal static void DestroyAt(Object obj, float time) { timedDestroys.Add((obj, time)); }
        internal static void DestroyAtFrameEnd(Object obj) { if (!frameEndDestroys.Contains(obj)) frameEndDestroys.Add(obj); }
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform t) DestroyGameObject(t.gameObject);
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }
        static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Deactivate(go);
            DestroyTree(go);
            go.transform.parent?.children.Remove(go.transform);
        }
        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToArray())
            {
                if (c is Behaviour b && b.awoken) Messages.Invoke(b, "OnDestroy");
                c.destroyed = true;
                if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
            }
            go.destroyed = true;
            objects.Remove(go);
        }
        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (b.awoken && b.enabled && c.gameObject.activeInHierarchy) Messages.Invoke(b, "OnDisable");
                if (b.awoken) Messages.Invoke(b, "OnDestroy");
            }
            if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        // ---- scenes ----
        internal static void RequestScene(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            pendingScene = SceneNames.First(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
        }
        public static void LoadSceneNow()
        {
            var name = pendingScene ?? ActiveScene;
            pendingScene = null;
            foreach (var go in objects.Where(o => o.transform.parent == null && !o.dontDestroyOnLoad && !o.IsAssetTree).ToArray()) DestroyGameObject(go);
            ActiveScene = name;
            Time.timeSinceLevelLoad = 0;
            sceneBuild = new List<GameObject>();
            try { scenes[name](); }
            finally
            {
                var built = sceneBuild; sceneBuild = null;
                foreach (var go in built.Where(g => g.transform.parent == null).ToArray()) if (go.activeInHierarchy) Activate(go);
            }
            SceneManager.RaiseLoaded(name);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; set; }
        public static float fixedDeltaTime { get; set; } = PlayerLoop.FrameTime;
        public static float fixedTime { get { return time; } }
        public static float maximumDeltaTime { get; set; } = 0.3333f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static int captureFramerate { get; set; }
        public static float smoothDeltaTime { get { return deltaTime; } }

        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = timeSinceLevelLoad = 0; timeScale = 1; frameCount = 0; }
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = PlayerLoop.FrameTime;
            deltaTime = PlayerLoop.FrameTime * timeScale;
            fixedDeltaTime = PlayerLoop.FrameTime * timeScale;
            time += deltaTime; timeSinceLevelLoad += deltaTime;
            unscaledTime += unscaledDeltaTime; realtimeSinceStartup += unscaledDeltaTime;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waiting;
        float resumeAt;
        int resumeFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }
        internal void Stop() { done = true; stack.Clear(); }

        bool StillWaiting()
        {
            switch (waiting)
            {
                case null: return Time.frameCount < resumeFrame;
                case WaitForSeconds _: return Time.time < resumeAt;
                case Coroutine c: return !c.done;
                case AsyncOperation op: return !op.isDone;
                case CustomYieldInstruction cy: return cy.keepWaiting;
                default: return Time.frameCount < resumeFrame;
            }
        }

        internal void Advance()
        {
            if (done || StillWaiting()) return;
            waiting = null;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!moved) { stack.Pop(); continue; }
                var cur = top.Current;
                if (cur is CustomYieldInstruction || cur is WaitForSeconds || cur is Coroutine || cur is AsyncOperation)
                {
                    waiting = cur;
                    if (cur is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                    if (!StillWaiting()) { waiting = null; resumeFrame = Time.frameCount + 1; }
                    return;
                }
                if (cur is IEnumerator nested) { stack.Push(nested); continue; }
                resumeFrame = Time.frameCount + 1;
                return;
            }
            done = true;
        }
    }
}
