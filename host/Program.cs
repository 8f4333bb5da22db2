// The start: it does the engine's part for the game and no more. It makes the first scene's object
// with AppMain, steps frames at 60 per second of game time, and reads typed lines from standard
// input until its end (see the README for the commands).
using System;
using System.Globalization;
using System.Linq;
using FairyGUI;
using Spine.Unity;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Each step moves game time on by 1/60 s, so 60 steps make one second.
    /// </summary>
    const int FramesPerSecond = 60;

    public static void Main()
    {
        // Sets invariant culture for this and new threads, so parsed numbers and printed values
        // use a dot as the decimal sign on every machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped, with no echo and no frame.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
            }
        }
    }

    /// <summary>What the engine does on start: the first scene's object gets AppMain; one frame.</summary>
    public static void Start()
    {
        new GameObject("AppMain").AddComponent<AppMain>();
        Engine.Step(1f / FramesPerSecond);
    }

    /// <summary>One typed line.</summary>
    public static void Run(string line)
    {
        // Coming from Main, the line is trimmed and non-empty, so words[0] exists.
        Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
    }

    static void Run(string[] words)
    {
        // wait and screen return before the frame step at the end; key and touch commands break
        // out of the switch, so one frame follows each of them; errors return without a step.
        switch (words[0])
        {
            case "wait":
                Wait(float.Parse(words[1]));
                return;
            case "screen":
                Print();
                return;
            case "press":
            case "release":
                // Key names match KeyCode members ignoring case, so "press space" gives
                // KeyCode.Space.
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                if (words[0] == "press") Engine.PressKey(key);
                else Engine.ReleaseKey(key);
                break;
            case "click":
            case "down":
            case "up":
            case "slide":
                var obj = Find(words[1]);
                if (obj == null)
                {
                    Console.WriteLine("error: nothing shown at " + words[1]);
                    return;
                }
                // click calls begin, end and click in that order; down calls only begin; up calls
                // only end; slide calls no touch event and only sets the slider value, e.g. "slide
                // a/b 0.5", then fires onChanged.
                if (words[0] != "up" && words[0] != "slide") obj.onTouchBegin.Call();
                if (words[0] != "down" && words[0] != "slide") obj.onTouchEnd.Call();
                if (words[0] == "click") obj.onClick.Call();
                if (words[0] == "slide")
                {
                    obj.asSlider.value = double.Parse(words[2]);
                    obj.asSlider.onChanged.Call();
                }
                break;
            default:
                Console.WriteLine("error: unknown command " + words[0]);
                return;
        }
        // Each input happens within a frame.
        Engine.Step(1f / FramesPerSecond);
    }

    static void Wait(float seconds)
    {
        // The frame count is rounded: 0.5 s gives 30 steps, 0.01 s gives 1 (0.6 rounds up), and
        // zero or negative seconds give none.
        for (int i = (int)Math.Round(seconds * FramesPerSecond); i > 0; i--) Engine.Step(1f / FramesPerSecond);
    }

    /// <summary>A shown object by names from a shown window down; a list item by its index.</summary>
    public static GObject Find(string path)
    {
        var names = path.Split('/');
        GObject cur = null;
        // Top-level objects are searched in child order, and the first visible match wins; a
        // Window matches by its own name or its content pane's name, and the path goes on from the
        // content pane.
        for (int i = 0; i < GRoot.inst.numChildren && cur == null; i++)
        {
            var top = GRoot.inst.GetChildAt(i);
            var content = top is Window w ? w.contentPane : top;
            if (top.visible && (content.name == names[0] || top.name == names[0])) cur = content;
        }
        foreach (var name in names.Skip(1))
        {
            var com = cur as GComponent;
            if (com == null) return null;
            cur = com.GetChild(name);
            // A name that matches no child is tried as an index, so "List/2" gives the third child
            // of List when it has at least three.
            if (cur == null && int.TryParse(name, out var index) && index < com.numChildren) cur = com.GetChildAt(index);
            if (cur == null || !cur.visible) return null;
        }
        return cur;
    }

    static void Print()
    {
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "time {0:0.000} (scale {1})", Time.time, Time.timeScale));
        for (int i = 0; i < GRoot.inst.numChildren; i++)
        {
            var top = GRoot.inst.GetChildAt(i);
            if (top.visible) PrintObject(top is Window w ? w.contentPane : top, "  ");
        }
        foreach (var go in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            var anim = go.GetComponent<SkeletonAnimation>();
            var pos = go.transform.position;
            var parent = go.transform.parent;
            // Objects two or more levels deep print as parent/name; top-level objects and their
            // direct children print with their own name only.
            var name = parent == null || parent.parent == null ? go.name : parent.gameObject.name + "/" + go.name;
            // Only skeleton objects are listed, and none at x -5000 or further left; an alpha
            // under 1 is marked dimmed.
            if (anim != null && pos.x > -5000) Console.WriteLine("  world " + name + " " + pos + " " + anim.AnimationName + (anim.skeleton.A < 1 ? " (dimmed)" : ""));
            // The filter keeps only sources on this object itself, not those on its children.
            foreach (var source in go.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying && s.gameObject == go))
            {
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  sound {0} at {1:0.0}s volume {2:0.##}{3}", source.clip.name, source.time, source.volume, source.loop ? " loop" : ""));
            }
        }
    }

    static void PrintObject(GObject obj, string indent)
    {
        // Positions print with at most one decimal, e.g. 100 and 2.5 give @100,2.5.
        var line = indent + obj.name + string.Format(CultureInfo.InvariantCulture, " @{0:0.#},{1:0.#}", obj.x, obj.y);
        if (obj is GTextField t) line += " \"" + t.text + "\"";
        if (obj is GLoader l && l.url.Length > 0) line += " url=" + l.url;
        if (obj is GImage) line += string.Format(CultureInfo.InvariantCulture, " width={0:0.#}", obj.width);
        if (obj is GButton b && b.mode == ButtonMode.Check) line += b.selected ? " [x]" : " [ ]";
        if (obj is GSlider s) line += " value=" + s.value;
        if (obj is GList list) line += " items=" + list.numItems + " selected=" + list.selectedIndex;
        if (obj is GComponent c) line += string.Concat(c.Controllers.Select(ctl => " " + ctl.name + "=" + ctl.selectedIndex));
        Console.WriteLine(line);
        // Only components are walked further; a hidden child is left out together with everything
        // under it.
        if (!(obj is GComponent com)) return;
        for (int i = 0; i < com.numChildren; i++)
        {
            var child = com.GetChildAt(i);
            if (child.visible) PrintObject(child, indent + "  ");
        }
    }
}
