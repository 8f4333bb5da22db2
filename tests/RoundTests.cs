/*
 * Plays whole rounds through typed key presses timed on the music clock, checking scoring, misses,
 * ship damage, held prompts, the results panel and the handbook record. Each test starts a round
 * of a song select item with StartRound. It then uses PressAt, Tap and WaitUntilMusic so each key
 * goes down in a known frame. The asserted scores and times follow that song's prompts. Each test
 * ends by asserting the engine recorded no errors.
 */
using FairyGUI;
using Game;
using UnityEngine;
using Xunit;
using static Tests.GameRun;

namespace Tests
{
    public class RoundTests
    {
        static int Score { get { return BuyuManager.Inst.ScoreMgr.curScore; } }

        [Fact]
        public void TapsOnTheBeatScorePerfectLateOnesGoodAndMissesCostTheShip()
        {
            // The round stops before Ready-Go, so this first tap must not score.
            StartRound(0, false);
            Do("press S", "release S");
            Assert.Equal("0", Text("BuyuPanel/scoreText"));
            Do("wait 5");
            // After Ready-Go, gameSpeed × 8 × timediff must equal 2 to three decimal places.
            Assert.Equal(2, BuyuManager.Inst.gameSpeed * 8 * BuyuManager.Inst.timediff, 3);

            // A tap exactly at 2.0 s scores one perfect point and plays fHitUp.
            Tap("S", 2.0f);
            Assert.Equal(1, Score);
            Assert.Equal(1, BuyuManager.Inst.ScoreMgr.perfectCount);
            Assert.Equal("1", Text("BuyuPanel/scoreText"));
            Assert.Equal("fHitUp", BuyuManager.Inst.Rolemodel.Anim.AnimationName);

            // The tap at 3.15 s, off the beat, still scores, but it counts as good and shows in
            // the click count item.
            Tap("K", 3.15f);
            Assert.Equal(2, Score);
            Assert.Equal(1, BuyuManager.Inst.ScoreMgr.goodCount);
            Assert.Equal("2", Text("BuyuPanel/clickCountItem/scoreText"));

            // Nothing in reach: no score, no miss.
            Tap("K", 3.6f);
            Assert.Equal(2, Score);
            Assert.Equal(0, BuyuManager.Inst.ScoreMgr.missCount);

            // Running to 4.3 s with no input records one miss: the ship drops to 90 hp, the role
            // plays fBeHit, and the hp bar shrinks to 0.9 of its 368 width; 0.3 s later the click
            // count item is gone.
            WaitUntilMusic(4.3f);
            Assert.Equal(1, BuyuManager.Inst.ScoreMgr.missCount);
            Assert.Equal(90, BuyuManager.Inst.Shipdata.CurHp);
            Assert.Equal("fBeHit", BuyuManager.Inst.Rolemodel.Anim.AnimationName);
            Assert.Equal(368 * 0.9f, Get<GImage>("BuyuPanel/hpbar/curBar").width, 1);
            Do("wait 0.3");
            Assert.Null(Program.Find("BuyuPanel/clickCountItem"));
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void AHeldPromptScoresItsTicksAndAnEarlyReleaseFails()
        {
            StartRound(0);
            // Holding S from 6.02 s starts the hold prompt's audio; by 7.2 s it has scored four
            // ticks and gone out of use, so the late release changes neither score nor misses.
            PressAt("S", 6.02f);
            int start = Score, misses = BuyuManager.Inst.ScoreMgr.missCount;
            var hold = GameObject.Find("qte_1003").GetComponent<QteMoveElementModel>();
            Assert.True(hold.GetComponent<AudioSource>().isPlaying);
            WaitUntilMusic(7.2f);
            Assert.Equal(start + 4, Score);
            Assert.False(hold.UseFlag);
            Do("release S");
            Assert.Equal(start + 4, Score);
            Assert.Equal(misses, BuyuManager.Inst.ScoreMgr.missCount);

            // Releasing K at 8.5 s ends the held line qte_1004 early: it counts a miss, clears
            // ClickCount, dims StarGo to alpha 0.5 and stops its audio, and the line is out of use
            // 3.5 s later.
            PressAt("K", 8.0f);
            var line = GameObject.Find("qte_1004");
            WaitUntilMusic(8.5f);
            Do("release K");
            Assert.Equal(misses + 1, BuyuManager.Inst.ScoreMgr.missCount);
            Assert.Equal(0, BuyuManager.Inst.ScoreMgr.ClickCount);
            Assert.Equal(0.5f, line.transform.Find("StarGo").GetComponent<Spine.Unity.SkeletonAnimation>().skeleton.A);
            Assert.False(line.GetComponent<AudioSource>().isPlaying);
            Do("wait 3.5");
            Assert.False(line.GetComponent<QteMoveElementModel>().UseFlag);
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void ACaughtFishEndsInResultsAndAHandbookRecord()
        {
            StartRound(0);
            // Each key is pressed at its time and released hold seconds later; the zero holds are
            // plain taps, and the two long holds cover the held prompts at 6.02 s and 8.02 s.
            foreach (var (time, key, hold) in new[] { (2f, "S", 0f), (3f, "K", 0f), (4f, "S", 0f), (4.5f, "K", 0f), (6.02f, "S", 1.2f), (8.02f, "K", 1.7f), (10f, "S", 0f), (10.5f, "S", 0f), (11f, "K", 0f) })
            {
                PressAt(key, time);
                WaitUntilMusic(time + hold);
                Do("release " + key);
            }
            int score = Score;
            // The tap at 14.0 s sets GameStatus to 2, and the one at 14.4 s plays the hit
            // animations; the results panel appears only after a further 4 s.
            Tap("S", 14.0f);
            Assert.Equal(2, BuyuManager.Inst.GameStatus);
            Tap("K", 14.4f);
            Assert.Equal("fHitDown", BuyuManager.Inst.Rolemodel.Anim.AnimationName);
            Assert.Equal("hit", BuyuManager.Inst.bigFishModel.Anim.AnimationName);
            Assert.Null(Program.Find("JiesuanPanel"));
            Do("wait 4");

            // The results show the round's score, 0 in n98, the song title and jiesuan_4, and
            // handbook id 101 must hold that score marked full, with an ad video logged.
            Assert.Equal(score.ToString(), Text("JiesuanPanel/scoreText"));
            Assert.Equal("0", Text("JiesuanPanel/n98"));
            Assert.Equal("Morning Tide", Text("JiesuanPanel/n104"));
            Assert.Equal("Image/QteLevel/jiesuan_4", Get<GLoader>("JiesuanPanel/n76").url);
            var record = GlobalData.Player.HomeData.GetFishHandBookById(101);
            Assert.Equal(score, record.maxScore);
            Assert.True(record.full);
            Assert.True(Logged("ad: video"));

            // Leaving returns the player to Home and removes Role; select item 0 shows jiesuan_4,
            // which is empty on level 1, and a new round must score from zero.
            Do("click JiesuanPanel/n14");
            Assert.Equal(PlayerStatus.Home, GlobalData.Player.PStatus);
            Assert.Null(GameObject.Find("Role"));
            Assert.Equal("Image/QteLevel/jiesuan_4", Get<GLoader>("SelectPanel/n0/0/scoreLevelLoader").url);
            var select = AppMain.Inst.ViewMgr.GetView<SelectPanel>("SelectPanel");
            select.ChangeLevel(1);
            Assert.Equal("", Get<GLoader>("SelectPanel/n0/0/scoreLevelLoader").url);
            select.ChangeLevel(0);
            Do("click SelectPanel/goBtn", "wait 5");
            Tap("S", 2.0f);
            Assert.Equal(1, Score);
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void ASunkShipFailsTheRoundOnceWithoutARecord()
        {
            // Item 2 plays with no input: the ship sinks by 5.8 s, logging sounds 33 and 34. The
            // failed results appear by 7 s with 3 in n98, hp 0, sound 33 logged once, and no
            // record for 301.
            StartRound(2);
            WaitUntilMusic(5.8f);
            Assert.False(BuyuManager.Inst.Shipdata.IsLife);
            Assert.True(Logged("sound 33") && Logged("sound 34"));
            Assert.Null(Program.Find("JiesuanPanel"));
            WaitUntilMusic(7f);
            Assert.Equal("Image/QteLevel/jiesuan_failed", Get<GLoader>("JiesuanPanel/n76").url);
            Assert.Equal("3", Text("JiesuanPanel/n98"));
            Assert.Equal(0, BuyuManager.Inst.Shipdata.CurHp);
            Assert.Single(Log.FindAll(l => l.EndsWith("sound 33")));
            Assert.Null(GlobalData.Player.HomeData.GetFishHandBookById(301));

            // Leaving the failed results resumes the AppMain audio and returns to SelectPanel with
            // BuyuPanel gone.
            Do("click JiesuanPanel/n14");
            Assert.True(AppMain.Inst.GetComponent<AudioSource>().isPlaying);
            Assert.NotNull(Program.Find("SelectPanel"));
            Assert.Null(Program.Find("BuyuPanel"));
            Assert.Equal(0, Engine.ErrorCount);

            // Sunk by the missed final jump, which lands on the ship: the jump's end adds no success.
            StartRound(1);
            // Only the first three prompts are hit; by 15 s the big fish rests at (-300, 150,
            // -80), the round shows the failed image, and id 201 has no record.
            foreach (var (time, key) in new[] { (2f, "K"), (2.8f, "S"), (3.6f, "K") }) Tap(key, time);
            WaitUntilMusic(15f);
            Assert.Equal(new Vector3(-300, 150, -80), BuyuManager.Inst.bigFishModel.transform.position);
            Assert.Equal("Image/QteLevel/jiesuan_failed", Get<GLoader>("JiesuanPanel/n76").url);
            Assert.Null(GlobalData.Player.HomeData.GetFishHandBookById(201));
            Assert.Equal(0, Engine.ErrorCount);
        }
    }
}
