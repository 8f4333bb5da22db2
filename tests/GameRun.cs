// Starts the game as the start program does, from a fresh engine, and drives it by the start's
// own typed commands. The tests share the engine, so they do not run in parallel.
using System.Collections.Generic;
using System.Reflection;
using FairyGUI;
using Game;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class GameRun
    {
        public static readonly List<string> Log = new List<string>();

        public static void Start()
        {
            Engine.Reset();
            QteModelMgr.Dispose();
            typeof(BuyuManager).GetField("_inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(GEventCenter<string>).GetField("inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            GameConst.QteDealyTime = 0;
            GameConst.IsFirst = 1;
            GameConst.ClickRangeType = 1;
            GameConst.IsHideHitPoint = 1;
            Log.Clear();
            Debug.Sink = Log.Add;
            Program.Start();
        }

        public static void Do(params string[] lines)
        {
            foreach (var line in lines) Program.Run(line);
        }

        /// <summary>Lets game time pass up to t seconds after the start.</summary>
        public static void WaitUntil(float t)
        {
            while (Time.unscaledTime < t - 0.001f) Engine.Step(1f / 60);
        }

        public static T Get<T>(string path) where T : GObject
        {
            var obj = Program.Find(path);
            Assert.True(obj != null, "nothing shown at " + path);
            return (T)obj;
        }

        public static string Text(string path) { return Get<GTextField>(path).text; }

        public static bool Logged(string line) { return Log.Exists(l => l.EndsWith("] " + line)); }
    }
}
