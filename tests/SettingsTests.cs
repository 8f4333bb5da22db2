/*
 * Drives the UI through GameRun's scripted input, which covers clicks, slides, key presses, holds
 * and waits, and then checks panels, controllers, time scale and logged sound and music cues. The
 * first test walks the settings panel from home, into a paused round, through resume, restart and
 * return home. The second calibrates input delay in the delay panel and checks that the stored
 * value shifts the round's music start.
 */
using FairyGUI;
using Game;
using UnityEngine;
using Xunit;
using static Tests.GameRun;

namespace Tests
{
    public class SettingsTests
    {
        [Fact]
        public void PauseSettingsResumeBackAndRestart()
        {
            // At home the settings have no Back or Restart, pause and resume nothing, and their
            // music volume is the preview's and the round's.
            Start();
            Do("click StartPanel/bgLoader", "click MenuPanel/pauseBtn");
            Assert.Null(Program.Find("SettingPanel/n20"));
            // A slide of 50 leaves the music source at volume 0.5, and closing from home shows no
            // resume countdown.
            Do("slide SettingPanel/n14/bar 50", "click SettingPanel/close", "wait 0.5");
            Assert.Null(Program.Find("ResumePanel"));
            Assert.Equal(1, Time.timeScale);
            var music = AppMain.Inst.GetComponent<AudioSource>();
            Assert.Equal(0.5f, music.volume, 3);
            // Sound 27 is not logged while the settings stay open 2 s into the round. It appears
            // within 5.8 s after they close, and the volume set at home carries over.
            Do("click SelectPanel/goBtn", "wait 2", "click MenuPanel/pauseBtn", "wait 3");
            Assert.False(Logged("sound 27"));
            Do("click SettingPanel/close", "wait 5.8");
            Assert.True(Logged("sound 27"));
            Assert.Equal(0.5f, music.volume, 3);
            WaitUntilMusic(1.5f);
            var prompt = GameObject.Find("qte_1001").transform;
            // In a running round the pause freezes time (timeScale 0) and sets MenuPanel's c1 to
            // 4. The prompt stays put, and a key tap scores nothing.
            Do("click MenuPanel/pauseBtn", "wait 1");
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(4, Get<GComponent>("MenuPanel").GetController("c1").selectedIndex);
            float x = prompt.position.x;
            Do("press S", "release S", "wait 1");
            Assert.Equal(x, prompt.position.x);
            Assert.Equal(0, BuyuManager.Inst.ScoreMgr.curScore);

            // These changes apply at once while still paused: 40 on the bar sets BgVol 0.4 and
            // shows "40%". The two toggles remove BuyuPanel's pointUp and set its c1 to 1.
            Do("slide SettingPanel/n14/bar 40", "click SettingPanel/n24", "click SettingPanel/clickRangeCheckBox");
            Assert.Equal(0.4f, AppMain.Inst.SoundMgr.BgVol, 3);
            Assert.Equal("40%", Text("SettingPanel/n14/num"));
            Assert.Null(Program.Find("BuyuPanel/pointUp"));
            Assert.Equal(1, Get<GComponent>("BuyuPanel").GetController("c1").selectedIndex);

            // Closing starts a countdown in ResumePanel that shows "2" after 1.5 s. Pausing again
            // holds it at "2".
            Do("click SettingPanel/close", "wait 1.5");
            Assert.Equal("2", Text("ResumePanel/n0"));
            Do("click MenuPanel/pauseBtn", "wait 2");
            Assert.Equal("2", Text("ResumePanel/n0"));
            int ticks = Log.FindAll(l => l.EndsWith("sound 28")).Count;
            Do("click SettingPanel/mask", "wait 3.2");
            Assert.Null(Program.Find("ResumePanel"));
            // Resuming through the mask logs three more sound 28 ticks before ResumePanel closes.
            // Time then runs again and the prompt moves left.
            Assert.Equal(ticks + 3, Log.FindAll(l => l.EndsWith("sound 28")).Count);
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(3, Get<GComponent>("MenuPanel").GetController("c1").selectedIndex);
            Assert.True(prompt.position.x < x);

            // Choosing return in the restart prompt only closes the prompt. Confirming removes
            // Role, which comes back 2.1 s later.
            Do("click MenuPanel/pauseBtn", "click SettingPanel/restartGame", "click ReStartPanel/returnBtn");
            Assert.Null(Program.Find("ReStartPanel"));
            Do("click SettingPanel/restartGame", "click ReStartPanel/restartBtn");
            Assert.Null(GameObject.Find("Role"));
            Do("wait 2.1");
            Assert.NotNull(GameObject.Find("Role"));
            Assert.Equal(1, Time.timeScale);
            Do("wait 5");
            Tap("S", 2.0f);
            Assert.Equal(1, BuyuManager.Inst.ScoreMgr.curScore);

            // Going home from the round removes BuyuPanel, restores timeScale 1 and sets the
            // status to Home.
            Do("click MenuPanel/pauseBtn", "click SettingPanel/n20");
            Assert.NotNull(Program.Find("SelectPanel"));
            Assert.Null(Program.Find("BuyuPanel"));
            Assert.Equal(PlayerStatus.Home, GlobalData.Player.PStatus);
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(3, Get<GComponent>("MenuPanel").GetController("c1").selectedIndex);

            Do("click MenuPanel/pauseBtn");
            Assert.Null(Program.Find("SettingPanel/n20"));
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void DelayCalibrationStoresTheStepsAndDelaysTheMusicClock()
        {
            Start();
            Do("click StartPanel/bgLoader", "click SelectPanel/dealyBtn", "wait 1.2");
            var fly = Get<GComponent>("DealyPanel/flyItem");
            // After 1.2 s the moving marker must be near the middle (900 to 1100), and clicking
            // the frame pins showItem at the marker's x.
            Assert.InRange(fly.x, 900, 1100);
            float markAt = fly.x;
            Do("click DealyPanel/frame");
            Assert.Equal(markAt, Get<GComponent>("DealyPanel/showItem").x);
            Do("wait 1.3");
            Assert.Equal(2, Log.FindAll(l => l.EndsWith("music 99")).Count);

            Do("click DealyPanel/preBtn", "click DealyPanel/preBtn");
            // Each step is 0.005, so two clicks show 0.01.
            Assert.Equal("0.01", Text("DealyPanel/timeText"));
            Do("down DealyPanel/preBtn", "wait 1.9", "up DealyPanel/preBtn", "click DealyPanel/nextBtn");
            // The label is parsed with InvariantCulture because it uses a dot as its separator.
            int steps = (int)System.Math.Round(float.Parse(Text("DealyPanel/timeText"), System.Globalization.CultureInfo.InvariantCulture) / 0.005f);
            Assert.InRange(steps, 10, 11);
            // Each step moves the guide 5·1600/2400 ≈ 3.33 left of 960, so 10 steps give about
            // 926.67.
            Assert.Equal(960 - steps * 5 * 1600 / 2400f, Get<GComponent>("DealyPanel/guideItem").x, 2);

            Do("click DealyPanel/hideBtn");
            Assert.Null(Program.Find("DealyPanel/flyItem"));
            Do("click DealyPanel/tipBtn", "click DealyPanel/dealyTip/n8", "wait 0.3");
            Assert.Null(Program.Find("DealyPanel/dealyTip"));

            // Clearing the log ensures the "music 2" entry comes from leaving the panel.
            Log.Clear();
            Do("click DealyPanel/returnBtn", "wait 0.3");
            Assert.Null(Program.Find("DealyPanel"));
            // The stored delay is steps × 0.005, so 10 steps give 0.05.
            Assert.Equal(steps * 0.005f, GameConst.QteDealyTime, 4);
            Assert.True(Logged("music 2"));

            Do("click SelectPanel/dealyBtn", "down DealyPanel/preBtn", "wait 45", "up DealyPanel/preBtn");
            // A 45 s hold reaches the value "1". The round's music start then lags the panel's
            // start by that same 1 s.
            Assert.Equal("1", Text("DealyPanel/timeText"));
            Do("click DealyPanel/returnBtn", "wait 0.3", "click SelectPanel/goBtn", "wait 5");
            Assert.Equal(1f, BuyuManager.Inst.StartMusicTime - BuyuPanel.startTime, 3);
            Assert.Equal(0, Engine.ErrorCount);
        }
    }
}
