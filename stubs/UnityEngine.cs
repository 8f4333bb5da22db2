// Stand-in for the UnityEngine runtime, which cannot be had here. It holds only the members the
// game's scripts call, run headless: objects and components with Unity's Awake/OnEnable/Start/
// Update order, transforms, clocks, keys, sound sources, particles, Resources (the data files for
// real, blank placeholders for missing art) and the frame loop (Engine.Step) that also runs the
// DOTween, Spine and FairyGUI stand-ins. It is not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum KeyCode { None, K, S }

    public enum LogType { Error, Log }

    /// <summary>The frame loop the engine runs; the start and the tests step it.</summary>
    public static class Engine
    {
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly List<KeyValuePair<KeyCode, bool>> pending = new List<KeyValuePair<KeyCode, bool>>();

        /// <summary>Exceptions caught in callbacks, as Unity logs them and goes on.</summary>
        public static int ErrorCount;

        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed); } }

        public static void PressKey(KeyCode key) { pending.Add(new KeyValuePair<KeyCode, bool>(key, true)); }

        public static void ReleaseKey(KeyCode key) { pending.Add(new KeyValuePair<KeyCode, bool>(key, false)); }

        internal static bool IsDown(KeyCode k) { return down.Contains(k); }
        internal static bool IsUp(KeyCode k) { return up.Contains(k); }

        /// <summary>One frame of dt real seconds.</summary>
        public static void Step(float dt)
        {
            foreach (var p in pending)
            {
                if (p.Value && held.Add(p.Key)) down.Add(p.Key);
                if (!p.Value && held.Remove(p.Key)) up.Add(p.Key);
            }
            pending.Clear();

            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;

            var list = components.OfType<MonoBehaviour>().ToArray();
            foreach (var b in list)
            {
                if (!b.started && b.Live)
                {
                    b.started = true;
                    b.Call("Start");
                }
            }
            foreach (var b in list)
            {
                if (b.started && b.Live) b.Call("Update");
            }
            foreach (var a in components.OfType<AudioSource>().ToArray()) a.Advance(dt);

            Run(() => DG.Tweening.DOTween.Step(Time.deltaTime, dt));
            Run(() => FairyGUI.Stage.Step(dt));

            down.Clear();
            up.Clear();
        }

        /// <summary>Starts a fresh player: every object, tween, timer, view and clock is dropped.</summary>
        public static void Reset()
        {
            foreach (var o in objects.ToArray()) Object.Destroy(o);
            objects.Clear();
            components.Clear();
            held.Clear(); down.Clear(); up.Clear(); pending.Clear();
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
            ErrorCount = 0;
            DG.Tweening.DOTween.KillAll();
            FairyGUI.Stage.Reset();
        }

        internal static void Run(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                ErrorCount++;
                Debug.LogError(e);
            }
        }
    }

    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        internal bool destroyed;
        public string name;

        public int GetInstanceID() { return instanceId; }

        /// <summary>
        /// Marks the object destroyed at once, so it compares equal to null straight after; Unity
        /// instead delays the actual destruction until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!(obj is null) && !obj.destroyed) obj.DoDestroy();
        }

        internal virtual void DoDestroy() { destroyed = true; }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }

        public override int GetHashCode() { return instanceId; }

        /// <summary>
        /// Gives the bare name, unlike Unity, whose ToString also shows the object's type in
        /// parentheses.
        /// </summary>
        public override string ToString() { return name; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.gameObject = this;
            components.Add(c);
            Engine.components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy) b.Activate();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (!c.destroyed && c is T t) return t;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var res = new List<T>();
            Collect(this, res);
            return res.ToArray();
        }

        /// <summary>
        /// Gathers components from inactive children too, unlike Unity's GetComponentsInChildren
        /// and GetComponentInChildren, which skip inactive objects by default.
        /// </summary>
        static void Collect<T>(GameObject go, List<T> res)
        {
            foreach (var c in go.components)
            {
                if (!c.destroyed && c is T t) res.Add(t);
            }
            foreach (var child in go.transform.children) Collect(child.gameObject, res);
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only, unlike Unity, where a name holding a slash is followed
            // as a path through the hierarchy.
            return Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Propagate(this, value);
        }

        static void Propagate(GameObject go, bool active)
        {
            if (!go.activeSelf) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (active) b.Activate();
                else if (b.enabled) b.Call("OnDisable");
            }
            foreach (var child in go.transform.children.ToArray()) Propagate(child.gameObject, active);
        }

        internal override void DoDestroy()
        {
            foreach (var child in transform.children.ToArray()) child.gameObject.DoDestroy();
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour b && b.Live) b.Call("OnDisable");
                c.destroyed = true;
                Engine.components.Remove(c);
            }
            if (!(transform.parent is null)) transform.parent.children.Remove(transform);
            destroyed = true;
            Engine.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        internal override void DoDestroy()
        {
            destroyed = true;
            if (this is MonoBehaviour b && b.awoken && b.enabled && gameObject.activeInHierarchy) b.Call("OnDisable");
            gameObject.components.Remove(this);
            Engine.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                var b = this as MonoBehaviour;
                if (b == null || !b.awoken || !gameObject.activeInHierarchy) return;
                b.Call(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal bool awoken, started;

        internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if (enabled && !destroyed) Call("OnEnable");
        }

        internal void Call(string message)
        {
            var key = GetType().FullName + "." + message;
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = GetType(); t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = m;
            }
            // A parameterless method that returns a value, such as an IEnumerator Start, makes
            // CreateDelegate throw; Engine.Run catches that and counts it in ErrorCount, whereas
            // Unity runs an IEnumerator Start as a coroutine.
            if (m != null) Engine.Run(() => ((Action)Delegate.CreateDelegate(typeof(Action), this, m))());
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 eulerAngles;

        public Vector3 position
        {
            // Adds local positions up the parent chain and nothing more, unlike Unity, which also
            // applies each parent's rotation and scale: a child at (1, 0) under a parent at (2, 3)
            // turned 90 degrees sits at (3, 3) here.
            get { return parent is null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent is null ? value : value - parent.position; }
        }

        public void SetParent(Transform p)
        {
            var world = position;
            if (!(parent is null)) parent.children.Remove(this);
            parent = p;
            if (!(p is null)) p.children.Add(this);
            position = world;
        }

        public Transform Find(string childName)
        {
            // Searches direct children only and takes the name whole, unlike Unity, where a name
            // with slashes walks a path down through descendants.
            return children.FirstOrDefault(c => c.gameObject.name == childName);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y) : this(x, y, 0) { }

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(Vector3 a, float d) { return d * a; }

        /// <summary>
        /// Does not clamp t, unlike Unity's Vector3.Lerp, which clamps it to [0, 1]; here t = 2
        /// between (0, 0) and (1, 0) gives (2, 0), where Unity gives (1, 0).
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + t * (b - a); }

        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int i) { return Math.Abs(i); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Clamp01(float f) { return f < 0 ? 0 : f > 1 ? 1 : f; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.IsDown(key); }
        public static bool GetKeyUp(KeyCode key) { return Engine.IsUp(key); }
    }

    public static class Debug
    {
        /// <summary>Where log lines go; each line carries the game time.</summary>
        public static Action<string> Sink = Console.WriteLine;

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }

        static void Write(LogType type, object message)
        {
            var prefix = type == LogType.Log ? "" : type.ToString().ToUpperInvariant() + ": ";
            Sink(string.Format(CultureInfo.InvariantCulture, "[{0,8:0.000}] {1}{2}", Time.time, prefix, message));
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Plain assignable fields, unlike Unity, where these are read-only properties that report
        /// the current window or screen size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Application
    {
        /// <summary>The player's version: the started program's own version.</summary>
        public static string version = (Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0, 0)).ToString(3);
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>Missing art: a blank sprite.</summary>
    public class Sprite : Object
    {
    }

    /// <summary>Missing art: a silent clip, long enough for any song.</summary>
    public class AudioClip : Object
    {
        public float length = 600f;
    }

    public static class Resources
    {
        /// <summary>
        /// A data file under Resources/ beside the program (any extension) as a TextAsset;
        /// for missing art a blank placeholder named by its path.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            if (typeof(T) == typeof(TextAsset))
            {
                var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
                var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                if (file == null) return null;
                return (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file) };
            }
            return new T { name = path };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Vector2 size;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public float time;
        public bool isPlaying { get; private set; }
        bool paused;

        public void Play()
        {
            time = 0;
            paused = false;
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = paused = false;
            time = 0;
        }

        public void Pause()
        {
            if (isPlaying) paused = true;
            isPlaying = false;
        }

        public void UnPause()
        {
            if (paused) isPlaying = true;
            paused = false;
        }

        /// <summary>A one-shot plays over whatever the source plays, and is not tracked.</summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
        }

        internal void Advance(float dt)
        {
            if (!isPlaying || !gameObject.activeInHierarchy) return;
            time += dt;
            if (time < clip.length) return;
            if (loop) time %= clip.length;
            else Stop();
        }
    }

    /// <summary>A particle system whose every play ends by itself after a short fixed time.</summary>
    public class ParticleSystem : Component
    {
        public const float PlaceholderDuration = 0.5f;
        bool playing;
        float startTime;

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop() { playing = false; }

        public bool isStopped { get { return !playing || Time.time - startTime >= PlaceholderDuration; } }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
