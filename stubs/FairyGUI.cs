// Stand-in for FairyGUI (the old 2.x API the game's scripts call), which cannot be had here. It
// builds objects from the game's plain XML views (Resources/UI/<package>.xml) through the registered
// item extensions, and runs windows, events, controllers, lists, sliders, transitions and timers
// headless. Timers, transitions and components' OnUpdate run on unscaled time; its tweens are the
// DOTween stand-in's. Not FairyGUI's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DG.Tweening;
using FairyGUI.Utils;
using UnityEngine;

namespace FairyGUI
{
    public delegate void EventCallback0();
    public delegate void EventCallback1(EventContext context);
    public delegate void TimerCallback(object param);
    public delegate void PlayCompleteCallback();
    public delegate void ListItemRenderer(int index, GObject item);

    public enum BlendMode { Normal, None, Add }

    public enum ButtonMode { Common, Check }

    public class EventContext
    {
        public object sender;
        public object data;
    }

    public class EventListener
    {
        readonly object owner;
        readonly List<Delegate> callbacks = new List<Delegate>();

        public EventListener(object owner) { this.owner = owner; }

        /// <summary>
        /// A callback added twice runs twice here; FairyGUI keeps a single registration per
        /// callback.
        /// </summary>
        public void Add(EventCallback0 callback) { callbacks.Add(callback); }
        public void Add(EventCallback1 callback) { callbacks.Add(callback); }

        public bool Call() { return Call(null); }

        public bool Call(object data)
        {
            var context = new EventContext { sender = owner, data = data };
            foreach (var cb in callbacks.ToArray())
            {
                if (cb is EventCallback0 c0) c0();
                else ((EventCallback1)cb)(context);
            }
            // Returns whether any callback is registered; FairyGUI's Call returns whether a
            // callback prevented the default.
            return callbacks.Count > 0;
        }
    }

    public class GObject
    {
        public string name = string.Empty;
        public float x, y, width, height;
        public float alpha = 1;
        public bool visible = true;
        public bool touchable = true;
        public BlendMode blendMode;
        public bool fairyBatching;
        int order;
        EventListener click, touchBegin, touchEnd;

        public GComponent parent { get; internal set; }
        public bool isDisposed { get; private set; }

        public int sortingOrder
        {
            get { return order; }
            set
            {
                order = value;
                if (parent != null) parent.SortChildren();
            }
        }

        public Vector3 position
        {
            // Z is always 0 here; FairyGUI's position carries the object's z.
            get { return new Vector3(x, y, 0); }
            set { SetXY(value.x, value.y); }
        }

        public EventListener onClick { get { return click ?? (click = new EventListener(this)); } }
        public EventListener onTouchBegin { get { return touchBegin ?? (touchBegin = new EventListener(this)); } }
        public EventListener onTouchEnd { get { return touchEnd ?? (touchEnd = new EventListener(this)); } }

        public GComponent asCom { get { return this as GComponent; } }
        public GButton asButton { get { return this as GButton; } }
        public GTextField asTextField { get { return this as GTextField; } }
        public GGraph asGraph { get { return this as GGraph; } }
        public GLoader asLoader { get { return this as GLoader; } }
        public GImage asImage { get { return this as GImage; } }
        public GGroup asGroup { get { return this as GGroup; } }
        public GList asList { get { return this as GList; } }
        public GSlider asSlider { get { return this as GSlider; } }

        public void SetXY(float xv, float yv)
        {
            x = xv;
            y = yv;
        }

        public void SetSize(float w, float h)
        {
            width = w;
            height = h;
        }

        public void Center()
        {
            // Always centres on the root, by its size; FairyGUI centres within the parent when
            // there is one.
            SetXY((int)((GRoot.inst.width - width) / 2), (int)((GRoot.inst.height - height) / 2));
        }

        public void MakeFullScreen() { SetSize(GRoot.inst.width, GRoot.inst.height); }

        public Tweener TweenMoveX(float endValue, float duration)
        {
            var t = DOTween.To(() => x, v => x = v, endValue, duration);
            t.targetGone = () => isDisposed;
            return t;
        }

        /// <summary>
        /// Empty here; in FairyGUI this makes the object's draw-call batching be worked out again.
        /// </summary>
        public void InvalidateBatchingState()
        {
        }

        public virtual void Dispose()
        {
            if (isDisposed) return;
            isDisposed = true;
            if (parent != null) parent.RemoveChild(this);
        }

        internal virtual void OnRemoved()
        {
        }
    }

    public class GComponent : GObject
    {
        readonly List<GObject> children = new List<GObject>();
        readonly List<Controller> controllers = new List<Controller>();
        readonly List<Transition> transitions = new List<Transition>();

        public List<Controller> Controllers { get { return controllers; } }
        public int numChildren { get { return children.Count; } }

        public GObject AddChild(GObject child) { return AddChildAt(child, children.Count); }

        public GObject AddChildAt(GObject child, int index)
        {
            if (child.parent != null) child.parent.children.Remove(child);
            // An index past the end is clamped to the end here, where FairyGUI throws on an
            // invalid child index.
            children.Insert(Math.Min(index, children.Count), child);
            child.parent = this;
            SortChildren();
            return child;
        }

        public GObject RemoveChild(GObject child)
        {
            if (!children.Remove(child)) return child;
            child.parent = null;
            child.OnRemoved();
            return child;
        }

        public GObject GetChild(string childName) { return children.FirstOrDefault(c => c.name == childName); }
        public GObject GetChildAt(int index) { return children[index]; }
        public int GetChildIndex(GObject child) { return children.IndexOf(child); }
        public Controller GetController(string controllerName) { return controllers.FirstOrDefault(c => c.name == controllerName); }
        public Transition GetTransition(string transitionName) { return transitions.FirstOrDefault(t => t.name == transitionName); }

        internal void SortChildren()
        {
            var sorted = children.OrderBy(c => c.sortingOrder).ToList();
            children.Clear();
            children.AddRange(sorted);
        }

        internal void AddController(Controller c) { controllers.Add(c); }
        internal void AddTransition(Transition t) { transitions.Add(t); }

        /// <summary>Called once the object's children, controllers and transitions are built.</summary>
        public virtual void ConstructFromXML(XML xml)
        {
        }

        protected virtual void OnUpdate()
        {
        }

        internal void Update()
        {
            if (isDisposed) return;
            OnUpdate();
            foreach (var c in children.ToArray())
            {
                if (c is GComponent gc) gc.Update();
            }
        }

        public override void Dispose()
        {
            if (isDisposed) return;
            base.Dispose();
            foreach (var t in transitions) t.Stop();
            foreach (var c in children.ToArray()) c.Dispose();
        }
    }

    public class GButton : GComponent
    {
        public ButtonMode mode;
        /// <summary>
        /// A plain field here: setting it changes no button controller page, unlike FairyGUI's
        /// selected property.
        /// </summary>
        public bool selected;

        public GButton()
        {
            onClick.Add(() =>
            {
                if (mode == ButtonMode.Check) selected = !selected;
            });
        }
    }

    public class GTextField : GObject
    {
        public string text = string.Empty;
    }

    public class GLoader : GObject
    {
        /// <summary>
        /// A plain field here; FairyGUI's url setter loads and shows the content.
        /// </summary>
        public string url = string.Empty;
    }

    public class GImage : GObject
    {
    }

    public class GGroup : GObject
    {
    }

    public class GGraph : GObject
    {
        GoWrapper native;

        public GoWrapper nativeObject { get { return native; } }

        public void SetNativeObject(GoWrapper obj) { native = obj; }

        public override void Dispose()
        {
            base.Dispose();
            if (native != null) native.Dispose();
        }
    }

    public class GSlider : GComponent
    {
        /// <summary>
        /// A plain field here; FairyGUI's value setter also moves the grip and bar.
        /// </summary>
        public double value;
        public double max = 100;
        EventListener changed;

        public EventListener onChanged { get { return changed ?? (changed = new EventListener(this)); } }
    }

    public class GList : GComponent
    {
        public string defaultItem;
        public ListItemRenderer itemRenderer;
        public bool scrollItemToViewOnClick;
        int selected = -1;
        EventListener clickItem;

        public EventListener onClickItem { get { return clickItem ?? (clickItem = new EventListener(this)); } }

        public int selectedIndex
        {
            get { return selected; }
            set
            {
                selected = value;
                for (int i = 0; i < numChildren; i++)
                {
                    if (GetChildAt(i) is GButton b) b.selected = i == value;
                }
            }
        }

        /// <summary>Makes or drops items from the default item, then renders every one.</summary>
        public int numItems
        {
            get { return numChildren; }
            set
            {
                // Items come from defaultItem, which must be set before the count grows; surplus
                // items are disposed here, where FairyGUI returns them to its pool for reuse.
                while (numChildren < value)
                {
                    var item = UIPackage.CreateObjectFromURL(defaultItem);
                    item.onClick.Add(() => clickOn(item));
                    AddChild(item);
                }
                while (numChildren > value) GetChildAt(numChildren - 1).Dispose();
                if (itemRenderer == null) return;
                for (int i = 0; i < value; i++) itemRenderer(i, GetChildAt(i));
            }
        }

        void clickOn(GObject item)
        {
            selectedIndex = GetChildIndex(item);
            onClickItem.Call(item);
        }

        /// <summary>
        /// Does nothing here; FairyGUI scrolls the list so the item at index comes into view.
        /// </summary>
        public void ScrollToView(int index, bool ani = false)
        {
        }
    }

    public class GRoot : GComponent
    {
        static GRoot root;

        public static GRoot inst { get { return root ?? (root = new GRoot { width = Screen.width, height = Screen.height }); } }

        internal static void Reset()
        {
            if (root != null) root.Dispose();
            root = null;
        }
    }

    public class Window : GComponent
    {
        GComponent content;
        bool inited;

        public GComponent contentPane
        {
            get { return content; }
            set
            {
                if (content != null) RemoveChild(content);
                content = value;
                if (value == null) return;
                AddChild(value);
                SetSize(value.width, value.height);
            }
        }

        public bool isShowing { get { return parent != null; } }

        public void Show()
        {
            // A window already showing stays where it is here; FairyGUI's Show brings it to the
            // top.
            if (isDisposed || isShowing) return;
            GRoot.inst.AddChild(this);
            if (inited) DoShowAnimation();
            else Init();
        }

        /// <summary>Runs OnInit once; a window already shown then plays its show.</summary>
        public void Init()
        {
            if (inited) return;
            inited = true;
            OnInit();
            if (isShowing) DoShowAnimation();
        }

        public void Hide()
        {
            if (isShowing) DoHideAnimation();
        }

        public void HideImmediately()
        {
            if (isShowing) GRoot.inst.RemoveChild(this);
        }

        internal override void OnRemoved() { OnHide(); }

        protected virtual void OnInit()
        {
        }

        protected virtual void OnShown()
        {
        }

        protected virtual void OnHide()
        {
        }

        protected virtual void DoShowAnimation() { OnShown(); }

        protected virtual void DoHideAnimation() { HideImmediately(); }
    }

    public class Controller
    {
        public string name;
        public int pageCount;
        /// <summary>
        /// A plain field here: changing it applies no gears and fires no change event, unlike
        /// FairyGUI's controller.
        /// </summary>
        public int selectedIndex;
    }

    public class Transition
    {
        internal class Item
        {
            public string target, type, label, endLabel;
            public float time, duration;
            public float[] start, end;
        }

        public string name;
        public float timeScale = 1;
        internal GComponent owner;
        internal float length;
        internal readonly List<Item> items = new List<Item>();
        float elapsed;
        int timesLeft;
        PlayCompleteCallback onComplete;

        public bool playing { get; private set; }

        float total { get { return items.Count == 0 ? length : items.Max(i => i.time + i.duration); } }

        public void Play() { Play(1, 0, null); }

        public void Play(PlayCompleteCallback onComplete) { Play(1, 0, onComplete); }

        public void Play(int times, float delay, PlayCompleteCallback onComplete)
        {
            if (owner.isDisposed) return;
            Stop();
            playing = true;
            elapsed = -delay;
            timesLeft = times;
            this.onComplete = onComplete;
            Stage.transitions.Add(this);
            if (delay <= 0) Apply(0);
        }

        /// <summary>Stops at the end values, without the completion callback.</summary>
        public void Stop()
        {
            if (!playing) return;
            playing = false;
            Stage.transitions.Remove(this);
            Apply(total);
        }

        public void SetDuration(string label, float value)
        {
            foreach (var i in items.Where(i => i.label == label)) i.duration = value;
        }

        public void SetValue(string label, params object[] values)
        {
            var v = values.Select(o => Convert.ToSingle(o, CultureInfo.InvariantCulture)).ToArray();
            foreach (var i in items.Where(i => i.label == label)) i.start = v;
            foreach (var i in items.Where(i => i.endLabel == label)) i.end = v;
        }

        internal void Update(float dt)
        {
            if (owner.isDisposed)
            {
                playing = false;
                Stage.transitions.Remove(this);
                return;
            }
            elapsed += dt * timeScale;
            if (elapsed < 0) return;
            if (elapsed < total)
            {
                Apply(elapsed);
                return;
            }
            Apply(total);
            if (timesLeft < 0 || timesLeft == int.MaxValue || --timesLeft > 0)
            {
                elapsed -= total;
                return;
            }
            playing = false;
            Stage.transitions.Remove(this);
            var cb = onComplete;
            onComplete = null;
            if (cb != null) cb();
        }

        void Apply(float t)
        {
            foreach (var i in items)
            {
                var target = i.target == null ? owner : owner.GetChild(i.target);
                if (t < i.time || target == null) continue;
                // Only Visible, Size and XY act here, and any other type is applied as XY;
                // FairyGUI also animates alpha, scale, rotation and more.
                if (i.type == "Visible")
                {
                    target.visible = i.start[0] != 0;
                    continue;
                }
                float p = i.duration <= 0 ? 1 : Math.Min(1, (t - i.time) / i.duration);
                float a = i.start[0] + (i.end[0] - i.start[0]) * p, b = i.start[1] + (i.end[1] - i.start[1]) * p;
                if (i.type == "Size") target.SetSize(a, b);
                else target.SetXY(a, b);
            }
        }
    }

    public class Timers
    {
        class Entry
        {
            public float interval, elapsed;
            public int repeat;
            public TimerCallback callback;
            public object param;
            public bool deleted;
        }

        static Timers instance;
        readonly Dictionary<TimerCallback, Entry> items = new Dictionary<TimerCallback, Entry>();

        public static Timers inst { get { return instance ?? (instance = new Timers()); } }

        /// <summary>repeat 0 runs until removed; adding a callback again restarts it.</summary>
        public void Add(float interval, int repeat, TimerCallback callback, object callbackParam = null)
        {
            if (items.TryGetValue(callback, out var e)) e.deleted = true;
            items[callback] = new Entry { interval = interval, repeat = repeat, callback = callback, param = callbackParam };
        }

        public void Remove(TimerCallback callback)
        {
            if (!items.TryGetValue(callback, out var e)) return;
            e.deleted = true;
            items.Remove(callback);
        }

        internal void Update(float dt)
        {
            foreach (var e in items.Values.ToArray())
            {
                if (e.deleted) continue;
                e.elapsed += dt;
                if (e.elapsed < e.interval) continue;
                e.elapsed = e.interval > 0 ? e.elapsed - e.interval : 0;
                if (e.repeat > 0 && --e.repeat == 0)
                {
                    e.deleted = true;
                    items.Remove(e.callback);
                }
                Engine.Run(() => e.callback(e.param));
            }
        }

        internal static void Reset() { instance = null; }
    }

    public class GoWrapper
    {
        public readonly GameObject wrapTarget;

        public GoWrapper(GameObject go) { wrapTarget = go; }

        /// <summary>The wrapped object goes with its wrapper.</summary>
        public void Dispose() { UnityEngine.Object.Destroy(wrapTarget); }
    }

    public static class UIObjectFactory
    {
        internal static readonly Dictionary<string, Type> extensions = new Dictionary<string, Type>();

        public static void SetPackageItemExtension(string url, Type type) { extensions[url] = type; }
    }

    public class UIPackage
    {
        static readonly Dictionary<string, UIPackage> packages = new Dictionary<string, UIPackage>();
        public string name;
        readonly Dictionary<string, XElement> items = new Dictionary<string, XElement>();

        /// <summary>Loads a view file (a Resources text asset) and keeps its items by name.</summary>
        public static UIPackage AddPackage(string descFilePath)
        {
            var asset = Resources.Load<TextAsset>(descFilePath);
            if (asset == null)
            {
                Debug.LogError("FairyGUI: no package at " + descFilePath);
                return null;
            }
            var root = XDocument.Parse(asset.text).Root;
            var pkgName = (string)root.Attribute("name");
            if (packages.TryGetValue(pkgName, out var loaded)) return loaded;
            var pkg = new UIPackage { name = pkgName };
            foreach (var e in root.Elements()) pkg.items[(string)e.Attribute("name")] = e;
            packages[pkgName] = pkg;
            return pkg;
        }

        /// <summary>
        /// An unknown name is ignored here; FairyGUI throws for a name or id that matches no
        /// package.
        /// </summary>
        public static void RemovePackage(string packageName) { packages.Remove(packageName); }

        public static UIPackage GetByName(string packageName)
        {
            packages.TryGetValue(packageName, out var pkg);
            return pkg;
        }

        /// <summary>
        /// Joins the names without any lookup; FairyGUI returns null for an unknown package or
        /// item, and otherwise builds the URL from their ids.
        /// </summary>
        public static string GetItemURL(string pkgName, string resName) { return "ui://" + pkgName + "/" + resName; }

        public static GObject CreateObject(string pkgName, string resName)
        {
            var pkg = GetByName(pkgName);
            if (pkg != null && pkg.items.TryGetValue(resName, out var e)) return pkg.Build(resName, e);
            Debug.LogError("FairyGUI: no item " + GetItemURL(pkgName, resName));
            return null;
        }

        public static GObject CreateObjectFromURL(string url)
        {
            // A null URL or one without a slash throws here; FairyGUI returns null for a URL it
            // cannot resolve.
            var parts = url.Substring("ui://".Length).Split('/');
            return CreateObject(parts[0], parts[1]);
        }

        internal static void Reset()
        {
            packages.Clear();
            UIObjectFactory.extensions.Clear();
        }

        GObject Build(string resName, XElement e)
        {
            UIObjectFactory.extensions.TryGetValue(GetItemURL(name, resName), out var type);
            var obj = type != null ? (GObject)Activator.CreateInstance(type) : New(e.Name.LocalName);
            obj.name = resName;
            Setup(obj, e);
            return obj;
        }

        static GObject New(string kind)
        {
            switch (kind)
            {
                case "component": return new GComponent();
                case "button": return new GButton();
                case "text": return new GTextField();
                case "loader": return new GLoader();
                case "image": return new GImage();
                case "graph": return new GGraph();
                case "group": return new GGroup();
                case "list": return new GList();
                case "slider": return new GSlider();
                default: throw new ArgumentException("FairyGUI: unknown object kind " + kind);
            }
        }

        GObject CreateChild(XElement e)
        {
            var src = (string)e.Attribute("src");
            if (src == null)
            {
                var obj = New(e.Name.LocalName);
                Setup(obj, e);
                return obj;
            }
            var made = CreateObjectFromURL(src.Contains("/") ? "ui://" + src : GetItemURL(name, src));
            SetProps(made, e);
            return made;
        }

        void Setup(GObject obj, XElement e)
        {
            SetProps(obj, e);
            var com = obj as GComponent;
            if (com == null) return;
            foreach (var c in e.Elements())
            {
                if (c.Name == "controller") com.AddController(new Controller { name = (string)c.Attribute("name"), pageCount = (int?)c.Attribute("pages") ?? 2, selectedIndex = (int?)c.Attribute("selected") ?? 0 });
                else if (c.Name == "transition") com.AddTransition(ParseTransition(c, com));
                else com.AddChild(CreateChild(c));
            }
            com.ConstructFromXML(new XML(e));
        }

        void SetProps(GObject obj, XElement e)
        {
            string Attr(string n) { return (string)e.Attribute(n); }
            float Num(string n, float def) { var s = Attr(n); return s == null ? def : float.Parse(s, CultureInfo.InvariantCulture); }
            obj.name = Attr("name") ?? obj.name;
            obj.SetXY(Num("x", obj.x), Num("y", obj.y));
            obj.SetSize(Num("width", obj.width), Num("height", obj.height));
            if (Attr("visible") != null) obj.visible = Attr("visible") == "true";
            if (obj is GTextField t && Attr("text") != null) t.text = Attr("text");
            if (obj is GLoader l && Attr("url") != null) l.url = Attr("url");
            if (obj is GButton b && Attr("mode") != null) b.mode = (ButtonMode)Enum.Parse(typeof(ButtonMode), Attr("mode"));
            if (obj is GSlider s)
            {
                s.value = Num("value", (float)s.value);
                s.max = Num("max", (float)s.max);
            }
            if (obj is GList list && Attr("defaultItem") != null)
            {
                var item = Attr("defaultItem");
                list.defaultItem = item.Contains("/") ? "ui://" + item : GetItemURL(name, item);
            }
        }

        static Transition ParseTransition(XElement e, GComponent owner)
        {
            float[] Pair(XElement i, string n) { return ((string)i.Attribute(n) ?? "0,0").Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray(); }
            var t = new Transition { name = (string)e.Attribute("name"), owner = owner, length = (float?)e.Attribute("duration") ?? 0 };
            foreach (var i in e.Elements("item"))
            {
                t.items.Add(new Transition.Item
                {
                    target = (string)i.Attribute("target"),
                    type = (string)i.Attribute("type") ?? "XY",
                    label = (string)i.Attribute("label"),
                    endLabel = (string)i.Attribute("endLabel"),
                    time = (float?)i.Attribute("time") ?? 0,
                    duration = (float?)i.Attribute("duration") ?? 0,
                    start = Pair(i, "start"),
                    end = Pair(i, "end"),
                });
            }
            return t;
        }
    }

    /// <summary>What the stage does each frame: timers, then transitions, then every OnUpdate.</summary>
    internal static class Stage
    {
        internal static readonly List<Transition> transitions = new List<Transition>();

        internal static void Step(float dt)
        {
            Timers.inst.Update(dt);
            foreach (var t in transitions.ToArray()) Engine.Run(() => t.Update(dt));
            GRoot.inst.Update();
        }

        internal static void Reset()
        {
            transitions.Clear();
            Timers.Reset();
            GRoot.Reset();
            UIPackage.Reset();
        }
    }
}

namespace FairyGUI.Utils
{
    /// <summary>The view element an object was built from.</summary>
    public class XML
    {
        /// <summary>
        /// Only holds the element; FairyGUI's XML offers attribute and child reads, which do not
        /// exist here.
        /// </summary>
        readonly XElement element;

        internal XML(XElement element) { this.element = element; }
    }
}
