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

        /// <summary>From the title into a round of the song select's item, by default up to Ready-Go.</summary>
        public static void StartRound(int item, bool toReadyGo = true)
        {
            Start();
            Do("click StartPanel/bgLoader", "click SelectPanel/n0/" + item, "click SelectPanel/goBtn");
            if (toReadyGo) Do("wait 5");
        }

        /// <summary>Lets the round's music clock reach t.</summary>
        public static void WaitUntilMusic(float t)
        {
            while (Time.time - BuyuManager.Inst.StartMusicTime < t - 0.001f) Engine.Step(1f / 60);
        }

        /// <summary>The key goes down in the frame at t of the music clock.</summary>
        public static void PressAt(string key, float t)
        {
            WaitUntilMusic(t - 1f / 60);
            Do("press " + key);
        }

        public static void Tap(string key, float t)
        {
            PressAt(key, t);
            Do("release " + key);
        }

        public static void Do(params string[] lines)
        {
            foreach (var line in lines) Program.Run(line);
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
