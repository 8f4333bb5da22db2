/*
 * Drives single game components inside a started game by stepping the shared engine in 1/60 s
 * frames and asserting their timing, positions, animations and cleanup. Each test starts from a
 * fresh run through GameRun.Start, and most enter a round with InRound. They then build UI
 * components from the Buyu package through Make, or add world models to new GameObjects. Timing
 * checks bracket an expected end time with two waits, one just before it and one just after. Most
 * tests finish by asserting that the engine recorded no errors.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using FairyGUI;
using Game;
using Spine.Unity;
using UnityEngine;
using Xunit;
using static Tests.GameRun;

namespace Tests;

public class ComponentTests
{
    /// <summary>
    /// Goes from the title through song select and waits five seconds, so a round is running before
    /// any component is made; components that read BuyuManager round data need this order.
    /// </summary>
    static void InRound() { Start(); Do("click StartPanel/bgLoader", "click SelectPanel/goBtn", "wait 5"); }

    /// <summary>
    /// Frames are counted as s*60 rounded, so Wait(1.1f) runs 66 frames and Wait(0.15f) runs 9;
    /// time only moves in whole frames, which the before/after bracketing waits rely on.
    /// </summary>
    static void Wait(float s) { for (int i = (int)Math.Round(s * 60); i > 0; i--) Engine.Step(1f / 60); }

    /// <summary>
    /// Adding the object to GRoot lets it update as the engine steps; the cast throws if the
    /// created item is not a T.
    /// </summary>
    static T Make<T>(string item) where T : GObject => (T)GRoot.inst.AddChild(UIPackage.CreateObject("Buyu", item));

    [Fact]
    public void RoundUiComponentsPlayAndEnd()
    {
        InRound();
        var time = Make<BuyuTime>("BuyuTime");
        GObject fish = time.GetChild("fish"), bar = time.GetChild("bar");
        // Play(2) is checked as a two-second run: after 1 s the fish is about halfway (270-290), a
        // paused second must leave it there, and 1.1 s after resuming it sits exactly at x 560
        // with the bar at its full 600 width.
        time.Play(2);
        Wait(1);
        Assert.InRange(fish.x, 270, 290);
        time.Pause();
        Wait(1);
        Assert.InRange(fish.x, 270, 290);
        time.Resume();
        Wait(1.1f);
        Assert.True(fish.x == 560 && bar.width == 600);

        var pic = Make<BuyuPicCom>("PicCom");
        int calls = 0;
        // The callback must fire once, after 0.9 s but by 1.1 s, and the component must then be
        // detached from its parent and disposed.
        pic.SetData(() => calls++);
        Wait(0.9f);
        Assert.Equal(0, calls);
        Wait(0.2f);
        Assert.True(calls == 1 && pic.parent == null && pic.isDisposed);

        var end = Make<QteEndShowCom>("QteEndShowCom");
        // Show reads the round's big fish data, so it needs the round InRound started; it must put
        // Spine skeletons on both graph holders and start the fish on fAct.
        end.Show(BuyuManager.Inst.BigFishData);
        var fishPoint = end.GetChild("fishPoint").asGraph;
        Assert.NotNull(end.GetChild("rolePoint").asGraph.nativeObject.wrapTarget.GetComponent<SkeletonAnimation>());
        Assert.Equal("fAct", fishPoint.nativeObject.wrapTarget.GetComponent<SkeletonAnimation>().AnimationName);
        int score = BuyuManager.Inst.ScoreMgr.curScore;
        // Two mask clicks plus two key taps make four inputs, checked at the end as exactly four
        // points; the score is read straight after them so later frames cannot change the count.
        Do("click QteEndShowCom/clickMask", "click QteEndShowCom/clickMask", "press S", "release S", "press K", "release K");
        int afterTaps = BuyuManager.Inst.ScoreMgr.curScore;
        float minY = fishPoint.y;
        // Steps at most 120 frames (2 s) until the component hides, keeping the lowest y the fish
        // reaches, so its path to (2200, 600) can be checked to curve instead of running straight.
        for (int i = 0; i < 120 && end.visible; i++) { Engine.Step(1f / 60); minY = Math.Min(minY, fishPoint.y); }
        Assert.False(end.visible);
        Assert.InRange(minY, 250, 400); // bends toward centerPoint
        Assert.Equal(new Vector3(2200, 600, 0), fishPoint.position);

        var held = Make<QteEndShowCom>("QteEndShowCom");
        held.Show(BuyuManager.Inst.BigFishData);
        bool on = false;
        // Clicks the mask every frame for 240 frames; `on` records whether it was still visible at
        // frame 170 (about 2.8 s), and the component must still be hidden by frame 240 (4 s)
        // despite the taps.
        for (int i = 0; i < 240; i++, Engine.Step(1f / 60)) { held.GetChild("clickMask").onClick.Call(); on |= i == 170 && held.visible; }
        Assert.True(on && !held.visible); // taps hold it for 3 s only
        // Still one call: the PicCom callback must not fire again after its component was
        // disposed.
        Assert.Equal(1, calls);
        Assert.Equal(0, Engine.ErrorCount);
        Assert.Equal(score + 4, afterTaps); // one point per tap
    }

    [Fact]
    public void WorldModelsMoveAndEnd()
    {
        InRound();
        var qte = new GameObject("qte").AddComponent<BuyuQteModel>();
        qte.CurParam = new FishCurveParam();
        // After one frame the model must sit at the first point given to SetData; after curveOver
        // it must survive 1.9 s (114 frames) and be destroyed by 2.05 s (123 frames), ending at
        // (-2000, 900, -55).
        qte.CurParam.SetData(new Vector3(100, 200, -50), new Vector3(0, 500, -50), new Vector3(-300, 0, -50), 1);
        Engine.Step(1f / 60);
        Assert.Equal(new Vector3(100, 200, -50), qte.transform.position);
        qte.curveOver();
        Wait(1.9f);
        Assert.True(qte.gameObject != null);
        Wait(0.15f);
        Assert.True(qte.gameObject == null);
        Assert.Equal(new Vector3(-2000, 900, -55), qte.transform.position);

        var eGo = new GameObject("element");
        var eAnim = eGo.AddComponent<SkeletonAnimation>();
        var element = eGo.AddComponent<ElementModel>();
        // An ElementModel starts in use, playing "animation" and placed right of x 1480; it is
        // near x 0 after 2.5 s, and by 5.1 s in all it is marked unused and parked at x -10000.
        Engine.Step(1f / 60);
        Assert.True(element.UseFlag && eAnim.AnimationName == "animation" && eGo.transform.position.x > 1480);
        Wait(2.5f);
        Assert.InRange(eGo.transform.position.x, -20, 20);
        Wait(2.6f);
        Assert.True(!element.UseFlag && eGo.transform.position.x == -10000);

        var cGo = new GameObject("click");
        var target = cGo.AddComponent<SkeletonAnimation>();
        var follower = cGo.AddComponent<BoneFollower>();
        // SetParam must wire the BoneFollower to the given skeleton and bone without z following,
        // and set z to -58 at once, before any frame runs.
        cGo.AddComponent<ClickEffectModel>().SetParam(target, "hand");
        Assert.True(follower.skeletonRenderer == target && follower.boneName == "hand" && !follower.followZPosition);
        Assert.Equal(-58, cGo.transform.position.z);
        Engine.Step(1f / 60);
        Assert.Equal("effect", target.AnimationName);
        Wait(1.1f);
        Assert.True(cGo != null);
        Wait(0.2f);
        Assert.True(cGo == null); // destroyed after its 1.2 s effect
        Assert.Equal(0, Engine.ErrorCount);
    }

    /// <summary>
    /// Each assert reads the animation shown at that moment, after waiting s more seconds.
    /// </summary>
    static string After(ShipModel ship, float s) { Wait(s); return ship.Anim.AnimationName; }

    [Fact]
    public void ShipLevelsUpAndDownAndCombosShowInARound()
    {
        // Only the title is clicked, so the level changes below happen outside a round and must
        // not create the combo effect; the round is entered afterwards to check the opposite.
        Start();
        Do("click StartPanel/bgLoader");
        var go = new GameObject("ship");
        go.AddComponent<SkeletonAnimation>();
        var ship = go.AddComponent<ShipModel>();
        ship.LevelUp(2);
        Assert.Equal("fLevelup1", After(ship, 0.1f));
        // The extra 1.2 s lets the first level-up finish before the next change.
        After(ship, 1.2f);
        ship.LevelUp(3); // reversed at 3x, then fLevelup2
        Assert.Equal("fLevelup1", After(ship, 0.2f));
        Assert.Equal("fLevelup2", After(ship, 0.25f));
        Assert.Equal("fDefault3", After(ship, 1.25f));
        ship.LevelUp(2); // reversed at 2x
        Assert.Equal("fLevelup2", After(ship, 0.4f));
        Assert.Equal("fDefault2", After(ship, 0.2f));
        ship.LevelUp(1); // reversed at 1x
        Assert.Equal("fLevelup1", After(ship, 1f));
        Assert.Equal("fDefault", After(ship, 0.2f));
        Assert.Null(GameObject.Find("ComboEffect"));

        Do("click SelectPanel/goBtn", "wait 5");
        // The first call must create one ComboEffect object with a ComboEffectHold that plays
        // combo_levelup and is deactivated by 1.3 s; a second call reuses it, active at 1.1 s and
        // off by 1.3 s.
        QteModelMgr.ShowComboEffect();
        var combo = GameObject.Find("ComboEffect");
        Assert.NotNull(combo.GetComponent<ComboEffectHold>());
        Engine.Step(1f / 60);
        Assert.Equal("combo_levelup", combo.GetComponent<SkeletonAnimation>().AnimationName);
        Wait(1.3f);
        Assert.False(combo.activeSelf);
        QteModelMgr.ShowComboEffect();
        Wait(1.1f);
        Assert.True(combo.activeSelf);
        Wait(0.2f);
        Assert.False(combo.activeSelf);
        ship.LevelUp(2); // in a round a level-up shows the combo
        Assert.True(combo.activeSelf);
        ship.LevelUp(3);
        // Engine.Objects is copied into a list to filter it; a level-up while the first combo is
        // still active must create exactly one new ComboEffect instead of reusing it.
        var made = new List<GameObject>(Engine.Objects).FindAll(o => o.name == "ComboEffect" && o != combo);
        Assert.NotNull(Assert.Single(made).GetComponent<ComboEffectHold>());
        Wait(1.3f);
        Assert.False(made[0].activeSelf);
        Assert.Equal(0, Engine.ErrorCount);
    }

    /// <summary>
    /// Steps up to 120 frames until the text shows the new amount and returns how many distinct
    /// texts appeared, the final one included; the callers use that count to check the number rolls
    /// up over many frames instead of jumping.
    /// </summary>
    static int CountTo(GTextField numText, int money)
    {
        var seen = new HashSet<string>();
        GlobalData.Player.Money = money;
        for (int i = 0; i < 120 && numText.text != money.ToString(); i++) { Engine.Step(1f / 60); seen.Add(numText.text); }
        Assert.Equal(money.ToString(), numText.text);
        return seen.Count;
    }

    [Fact]
    public void MoneyCountsToNewAmount()
    {
        InRound();
        var numText = Get<MoneyCom>("MenuPanel/MoneyCom").GetChild("numText").asTextField;
        // In a round, counting to 90 takes 25-32 distinct texts, shows a +90 delta and logs no
        // "sound 14" line.
        Assert.InRange(CountTo(numText, 90), 25, 32);
        Assert.Equal("+90", Text("MenuPanel/MoneyCom/n5"));
        Assert.False(Logged("sound 14"));

        // A fresh start outside any round with the user loaded and MenuPanel shown directly; here
        // counting up logs "sound 14", and the smaller step from 60 down to 45 shows fewer texts
        // and a -15 delta.
        Start();
        GlobalData.LoaderUser();
        AppMain.Inst.ViewMgr.GetView<MenuPanel>("MenuPanel").Show();
        numText = Get<GTextField>("MenuPanel/MoneyCom/numText");
        Assert.InRange(CountTo(numText, 60), 25, 32);
        Assert.True(Logged("sound 14"));
        Assert.InRange(CountTo(numText, 45), 10, 16);
        Assert.Equal("-15", Text("MenuPanel/MoneyCom/n5"));
        Assert.Equal(0, Engine.ErrorCount);
    }

    [Fact]
    public void StartJoinsMessageHandlers()
    {
        var center = typeof(GEventCenter<short>);
        // Clearing the private static inst by reflection makes Start build a new
        // GEventCenter<short>, so the listeners found below must have been joined during this
        // Start and not by an earlier test.
        center.GetField("inst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Start();
        // The private listeners dictionary is read so that each message id can be checked to map
        // to its handler; the two dispatches with null data then must run without throwing.
        var joined = (Dictionary<short, List<Action<GEvent>>>)center.GetField("listeners", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GEventCenter<short>.Inst);
        Assert.Contains(HttpMsgHandler.onRecv_11001, joined[11001]);
        Assert.Contains(TcpMsgHandler.onRecv_1001, joined[1001]);
        GEventCenter<short>.Inst.DispatchEvent(11001, null);
        GEventCenter<short>.Inst.DispatchEvent(1001, null);
    }

    [Fact]
    public void QteScorePackageAndHelpers()
    {
        Start();
        Assert.IsType<QteClickCountItem>(QteScoreConfig.GetClickCountItem());
        Assert.IsType<QteStatusItem>(QteScoreConfig.GetStatusItem());
        // RemovePakcage must unload the QteScore package, and AddPackage must restore it so the
        // item getters work again.
        QteScoreConfig.RemovePakcage();
        Assert.Null(UIPackage.GetByName("QteScore"));
        QteScoreConfig.AddPackage();
        Assert.IsType<QteClickCountItem>(QteScoreConfig.GetClickCountItem());

        int[] pos = { 0, 1, 2, 1, 2, 0 };
        // GetPos must map types 0 to 5 to 0, 1, 2, 1, 2, 0 in turn.
        for (int type = 0; type < pos.Length; type++) Assert.Equal(pos[type], BuyuConst.GetPos(type));

        var p = new FishCurveParam();
        p.SetData(new Vector3(0, 0, 0), new Vector3(100, 200, 0), new Vector3(400, 0, 4), 1);
        // The expected point is the quadratic Bézier of the three points, with the second as
        // control, at t = 0.75: x = 2·0.25·0.75·100 + 0.5625·400 = 262.5, y = 2·0.25·0.75·200 =
        // 75, z = 0.5625·4 = 2.25.
        Assert.Equal("(262.5, 75, 2.25)", p.GetMarkVec().ToString());
    }
}
