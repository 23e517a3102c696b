// What the start does for a person or a script: the scene table, the loop and the commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Globalization;
using UnityEngine;

namespace Host
{
    public class Session
    {
        readonly TextWriter output;
        public Session(TextWriter output) { this.output = output; }

        /// <summary>The game server stand-in this session started (none when GAME_HOST names a server).</summary>
        public GameServer.Server Server { get; private set; }

        /// <summary>Where the server stand-in keeps its accounts between starts: one server for every data folder (device)
        /// on this machine. GAME_SERVER_STORE, else server-store.json beside the program.</summary>
        public string ServerStoreFile { get; set; } = Environment.GetEnvironmentVariable("GAME_SERVER_STORE")
            ?? System.IO.Path.Combine(AppContext.BaseDirectory, "server-store.json");

        /// <summary>The service-check file the server stand-in answers with: GAME_SERVICE_CHECK, else the one it ships.</summary>
        public string ServiceCheckFile { get; set; } = Environment.GetEnvironmentVariable("GAME_SERVICE_CHECK");

        /// <summary>Starts the server stand-in (port from GAME_SERVER_PORT, default a free one) unless GAME_HOST names a server,
        /// points the game's host and public key settings at it, registers the scenes and loads the first one, as the engine does at launch.</summary>
        public void Start()
        {
            PlayerLoop.Reset();
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(Utilities.Nintsuku.Common.HostaddressEnvironmentName)))
            {
                Server = new GameServer.Server { StoreFile = ServerStoreFile, ServiceCheckFile = ServiceCheckFile };
                int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out var port);
                Server.Start(port);
                Utilities.Nintsuku.Common.Hostaddress = Server.Address;
                Utilities.Nintsuku.Common.ServerPublicKey = Server.PublicKey;
            }
            SceneTable.Register();
            PlayerLoop.StartGame("initGame");
        }

        public void Stop() { Server?.Dispose(); Server = null; }

        /// <summary>Runs frames; while an HTTP answer is on its way the next frame waits for it (up to 10 s), as a device's frames would pass meanwhile.</summary>
        public void Wait(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                for (int ms = 0; WWW.InFlight > 0 && ms < 10000; ms += 5) System.Threading.Thread.Sleep(5);
                PlayerLoop.Step();
            }
        }

        /// <summary>One command; false ends the session.</summary>
        public bool Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
            try
            {
                switch (parts[0])
                {
                    case "quit": return false;
                    case "wait": Wait(parts.Length > 1 ? int.Parse(parts[1]) : 1); break;
                    case "tap": Input.SetMouseButton(0, true); Wait(1); Input.SetMouseButton(0, false); Wait(1); break;
                    case "show": Show(); break;
                    case "call": Call(parts[1], parts.Length > 2 ? parts[2].Split(' ') : new string[0]); Wait(1); break;
                    case "set": Set(parts[1], parts.Length > 2 ? parts[2] : ""); Wait(1); break;
                    case "click": Click(line.Trim().Substring(5).Trim()); Wait(1); break;
                    case "input": SetInput(parts[1], parts[2]); Wait(1); break;
                    case "touch": Touch(line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray()); break;
                    case "contact": Contact(parts[1], parts[2]); Wait(1); break;
                    case "uncontact": Uncontact(parts[1], parts[2]); Wait(1); break;
                    case "press": Press(parts[1], parts.Length > 2 ? int.Parse(parts[2]) : 1); break;
                    default: output.WriteLine("unknown command: " + parts[0]); break;
                }
            }
            catch (Exception e)
            {
                output.WriteLine("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message);
            }
            return true;
        }

        static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .FirstOrDefault(t => t.Name == name || t.FullName == name) ?? throw new ArgumentException("no type " + name);
        }

        /// <summary>"Type.member" on the active object of that type, or "Object/Type.member" on the named object (a name or a path).</summary>
        static (Component target, string member) Target(string spec)
        {
            int dot = spec.LastIndexOf('.'), slash = spec.LastIndexOf('/', dot);
            var type = FindType(spec.Substring(slash + 1, dot - slash - 1));
            var target = (slash < 0 ? (Component)UnityEngine.Object.FindObjectOfType(type) : Named(spec.Substring(0, slash)).GetComponent(type))
                ?? throw new ArgumentException("no active " + type.Name);
            return (target, spec.Substring(dot + 1));
        }

        /// <summary>The active object of that name, or at that path from its root.</summary>
        static GameObject Named(string name) { return GameObject.Find(name) ?? throw new ArgumentException("no object " + name); }

        /// <summary>An argument as a button would pass it; an object argument is the object of that name under the target, else in the scene.</summary>
        static object Convert(string text, Type type, Component target = null)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var found = target?.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == text)?.gameObject ?? GameObject.Find(text)
                    ?? throw new ArgumentException("no object " + text);
                return type == typeof(GameObject) ? found : (object)found.GetComponent(type);
            }
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(bool)) return bool.Parse(text);
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>Calls a method on the active object of a type, as a button's EventDelegate would.</summary>
        public void Call(string spec, params string[] args)
        {
            var (target, name) = Target(spec);
            var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m.Name == name && m.GetParameters().Count(p => !p.HasDefaultValue) <= args.Length && m.GetParameters().Length >= args.Length)
                .OrderBy(m => m.GetParameters().Length).FirstOrDefault() ?? throw new ArgumentException("no method " + spec);
            var ps = method.GetParameters();
            var values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType, target) : p.DefaultValue).ToArray();
            method.Invoke(target, values);
        }

        /// <summary>Sets the widget in a field as a touch or typing would (its value, which fires its onChange).</summary>
        public void Set(string spec, string text)
        {
            var (target, name) = Target(spec);
            var field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? throw new ArgumentException("no field " + spec);
            var widget = field.GetValue(target);
            var value = widget.GetType().GetProperty("value") ?? throw new ArgumentException(spec + " has no value");
            value.SetValue(widget, Convert(text, value.PropertyType));
        }

        /// <summary>A touch on the active button that shows this text (the newest one, on top), else on the button of that name
        /// or path, else ("NAME#N") on the Nth of the buttons of that name or path, in the list's order (top first): its OnClick, as NGUI sends it.</summary>
        public void Click(string text)
        {
            var buttons = UnityEngine.Object.FindObjectsOfType<UIButton>();
            bool Is(UIButton b, string name) => b.name == name || Path(b.transform) == name;
            int hash = text.LastIndexOf('#'), nth = 0;
            string rows = hash > 0 && int.TryParse(text.Substring(hash + 1), out nth) ? text.Substring(0, hash) : null;
            var button = buttons.LastOrDefault(b => b.GetComponentsInChildren<UILabel>().Any(l => l.text == text))
                ?? buttons.LastOrDefault(b => Is(b, text))
                ?? (nth > 0 ? buttons.Where(b => Is(b, rows)).ElementAtOrDefault(nth - 1) : null)
                ?? throw new ArgumentException("no button " + text);
            button.SendMessage("OnClick");
        }

        /// <summary>Holds an input axis at a value ("Horizontal 1") or a button down or up ("Fire1 true"), as a pad would.</summary>
        public void SetInput(string name, string value)
        {
            if (bool.TryParse(value, out var down)) Input.SetButton(name, down);
            else Input.SetAxis(name, float.Parse(value, CultureInfo.InvariantCulture));
        }

        /// <summary>A touch at a screen point ("X Y [FRAMES [OBJECT]]"): down for a frame, held FRAMES frames more, then up. As on a
        /// device, the mouse (and so "Fire1") follows the touch. Released over the named object, NGUI hands that object the drop (OnDrop).</summary>
        public void Touch(params string[] args)
        {
            var point = new Vector2(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture));
            Input.mousePosition = point;
            Input.Touches.Add(new UnityEngine.Touch { position = point, phase = TouchPhase.Began });
            Input.SetMouseButton(0, true);
            Input.SetButton("Fire1", true);
            Wait(1);
            Input.Touches[0] = new UnityEngine.Touch { position = point, phase = TouchPhase.Stationary };
            Wait(args.Length > 2 ? int.Parse(args[2]) : 0);
            Input.Touches[0] = new UnityEngine.Touch { position = point, phase = TouchPhase.Ended };
            Input.SetMouseButton(0, false);
            Input.SetButton("Fire1", false);
            if (args.Length > 3) Named(args[3]).SendMessage("OnDrop", null);
            Wait(1);
            Input.Touches.Clear();
        }

        /// <summary>A contact between two objects (names or paths), as the physics engine would report it to both.</summary>
        public void Contact(string a, string b)
        {
            if (!Physics2D.Contact(Named(a), Named(b))) throw new ArgumentException("no contact: a collider is missing or off");
        }

        /// <summary>The end of a contact between two objects, as the physics engine reports it to both when they part.</summary>
        public void Uncontact(string a, string b)
        {
            if (!Physics2D.Contact(Named(a), Named(b), true)) throw new ArgumentException("no contact: a collider is missing or off");
        }

        /// <summary>A touch held on the object of that name or path for FRAMES frames: NGUI sends it OnPress(true), then OnPress(false) at the release.</summary>
        public void Press(string name, int frames)
        {
            var target = Named(name);
            Input.Touches.Add(new UnityEngine.Touch { phase = TouchPhase.Began });
            target.SendMessage("OnPress", true);
            Wait(frames);
            target.SendMessage("OnPress", false);
            Input.Touches.Clear();
            Wait(1);
        }

        /// <summary>The scene's name, the active panels, and the text of every active label.</summary>
        public void Show()
        {
            output.WriteLine("scene: " + PlayerLoop.ActiveScene);
            foreach (var panel in UnityEngine.Object.FindObjectsOfType<UIPanel>())
                output.WriteLine("  panel " + Path(panel.transform));
            foreach (var label in UnityEngine.Object.FindObjectsOfType<UILabel>())
                output.WriteLine("  label " + Path(label.transform) + ": " + (label.text ?? "").Replace("\n", "\\n"));
        }

        static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
    }
}
