/*
 * Exercises game rules directly on live game objects after GameRun's Start, with Do("wait n")
 * advancing game time. The tests cover score counting and ranking, beat-map loading and hit
 * windows, view caching, background-music restart and fade, and timed Bezier curves. Each test
 * builds what it checks itself and only reads shared singletons such as BuyuManager and AppMain.
 */
using System.Collections.Generic;
using System.Globalization;
using Game;
using UnityEngine;
using Xunit;
using static Tests.GameRun;

namespace Tests
{
    public class RulesTests
    {
        [Theory]
        [InlineData(19, 4)]
        [InlineData(16, 3)]
        [InlineData(12, 2)]
        [InlineData(11, 1)]
        public void ScoreCountsCombosAndRanksByShare(int touches, int level)
        {
            Start();
            int updates = 0;
            GEventCenter<string>.Inst.AddEventListener("UpdateScore", e => updates++);
            // With a total of 19, the rows rank by share: 19/19 gives level 4, 16/19 (about 84%)
            // gives 3, 12/19 (about 63%) gives 2, and 11/19 (about 58%) gives 1.
            var score = new QteScoreMgr(19);
            // The argument alternates between 0 and 1, yet each call still adds one to Score and
            // raises one UpdateScore event.
            for (int i = 0; i < touches; i++) score.SetScore(i % 2);
            Assert.Equal(touches, score.Score);
            Assert.Equal(touches, updates);
            Assert.Equal(level, score.GetLevel());
            Assert.True(score.AllCombo);
            // A miss breaks the combo, so one more hit leaves ClickCount at 1 while maxCombo keeps
            // the earlier unbroken run.
            score.SetMiss(false);
            score.SetScore(1);
            Assert.Equal(1, score.ClickCount);
            Assert.Equal(touches, score.maxCombo);
            Assert.False(score.AllCombo);
        }

        [Fact]
        public void BeatMapsSpawnAheadInOrderAndWindowsWidenWithSpeed()
        {
            Start();
            BuyuManager.Inst.gameSpeed = 1.2f;
            var ids = new List<int>();
            var beats = BuyuConst.LoadBeatData(301, 0.3f, ref ids);
            Assert.Equal(new[] { 1001, 1002, 997, 1004, 998, 999 }, ids);
            // The first beat spawns four intervals ahead of its hit time, scaled by speed: 3000 -
            // 4*300/1.2 = 3000 - 1000 = 2000.
            Assert.Equal(3000 - 4 * 300 / 1.2f, beats[0].createTime, 2);
            for (int i = 1; i < beats.Count; i++) Assert.True(beats[i - 1].createTime <= beats[i].createTime);
            // The expected count is 6 + 1 + 1800/300 = 13.
            Assert.Equal(6 + 1 + 1800 / 300, UIUtils.CalcBuyuAllCount(beats, 300));

            var move = MoveData.CreateByTempid(2);
            // The window is CheckT ± 0.12, so 0.5 gives 0.38 to 0.62.
            Assert.Equal(0.5f, move.CheckT, 4);
            Assert.Equal(0.38f, move.MinT, 4);
            Assert.Equal(0.62f, move.MaxT, 4);
            Assert.Equal(0.036f, move.CheckRate, 4);
            Assert.Equal(-220f, move.Sv.y);

            // Under de-DE the decimal separator is a comma, so an unchanged 0.38 shows parsing
            // ignores the current culture. The finally block restores the culture so later tests
            // are not affected.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try { Assert.Equal(0.38f, MoveData.CreateByTempid(2).MinT, 4); }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void ViewsLiveOnceUntilDisposed()
        {
            Start();
            var views = AppMain.Inst.ViewMgr;
            var first = views.GetView<MenuPanel>("MenuPanel");
            Assert.Same(first, views.GetView<MenuPanel>("MenuPanel"));
            Assert.True(views.CheckViewCreated("MenuPanel"));
            first.Dispose();
            Assert.False(views.CheckViewCreated("MenuPanel"));
            var second = views.GetView<MenuPanel>("MenuPanel");
            Assert.NotSame(first, second);
            // Disposing the stale first instance again must not unregister the newer view under
            // the same name.
            first.Dispose();
            Assert.True(views.CheckViewCreated("MenuPanel"));
        }

        [Fact]
        public void BackgroundMusicRestartsOnlyWhenAskedAndFadesOut()
        {
            Start();
            var sound = AppMain.Inst.SoundMgr;
            // Waiting first makes the track position about 1 s. Without restart that position is
            // kept, and with restart it returns to 0.
            Do("wait 1");
            sound.PlayBackGroundById(1, true, false);
            Assert.Equal(1f, sound.GetBGPlayTime(), 1);
            sound.PlayBackGroundById(1, true, true);
            Assert.Equal(0f, sound.GetBGPlayTime());
            sound.BgVol = 0.5f;
            var source = AppMain.Inst.GetComponent<AudioSource>();
            // A BgVol of 0.5 yields 0.4 on the AudioSource.
            Assert.Equal(0.4f, source.volume, 3);
            sound.GradualStop(0.5f);
            Do("wait 0.25");
            Assert.True(source.isPlaying && source.volume < 0.4f);
            Do("wait 0.3");
            Assert.False(source.isPlaying);
        }

        [Fact]
        public void CurvesRunOnTimeHoldWhenPausedAndCallBackOnlyAtTheirEnd()
        {
            Start();
            var go = new GameObject("curve");
            var curve = go.AddComponent<Game.TimeBezierCurve>();
            int over = 0;
            // For this quadratic curve at t = 0.5, y = 2·0.5·0.5·100 = 50.
            curve.SetCurveParams(new Vector3(0, 0), new Vector3(100, 100), new Vector3(200, 0), Time.time, 1, () => over++);
            Do("wait 0.5");
            Assert.Equal(0.5f, curve.t, 1);
            Assert.Equal(50f, curve.GetCheckTPos(0.5f).y, 3);
            curve.Pause();
            Do("wait 0.3");
            Assert.Equal(0.5f, curve.t, 1);

            // With change type 1, half the duration gives t ≈ 0.25 (0.5²). The paused first curve
            // was replaced before ending, so only this run's callback brings over to 1.
            curve.SetChangeType(1);
            curve.SetCurveParams(Vector3.zero, Vector3.zero, new Vector3(100, 0), Time.time, 1, () => over++);
            Do("wait 0.5");
            Assert.Equal(0.25f, curve.t, 1);
            Do("wait 0.6");
            Assert.Equal(1, over);
            Assert.Equal(100f, go.transform.position.x);

            curve.SetCurveParams(Vector3.zero, Vector3.zero, Vector3.zero, Time.time, 0.2f, () => over++);
            // Stopping before the 0.2 s end keeps the callback from firing, so over stays 1.
            curve.Stop();
            Do("wait 0.5");
            Assert.Equal(1, over);
        }
    }
}
