/*
 * Plays the stage scene "Demo2Scene" frame by frame through EngineHost and the HVRController pad,
 * then checks its tips, score, saves, scene changes and tutorial. StagePlayer watches
 * SCR_RefreshSymbolMgr.lstItemShow: an item that leaves it is taken as the symbol the car just
 * reached. StagePlayer then sends that symbol's gesture on fixed frames after the pickup and
 * records each new rating tip under the car. Begin and Play load a stage through the shared
 * EngineTest setup. Open skips the road and makes a symbol current directly. Every test ends by
 * asserting that the engine host logged no exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameEngine.SaveData;
using GameLogic.Car;
using GameLogic.Config;
using GameLogic.GameMain;
using GameLogic.Pool;
using GameLogic.Scene.GameScene;
using GameLogic.Symbols;
using GameLogic.UI;
using HVRCORE;
using Xunit;

/// <summary>
/// A player for the stage scene: each frame it notes the symbol the car has just picked up (it
/// leaves SCR_RefreshSymbolMgr.lstItemShow) and performs that symbol's gesture at the PERFECT
/// moment (0.1 to 0.2 s into the 0.3 s window), after Wait extra frames; it records each rating tip.
/// </summary>
sealed class StagePlayer
{
    /// <summary>
    /// Counts every item seen leaving lstItemShow, so RunUntil conditions can wait for the nth
    /// symbol.
    /// </summary>
    public int Picked;
    /// <summary>
    /// Frames since the last pickup, reset to 0 on each one; Act gets Frame + 1 - Wait, so gesture
    /// frame n is sent just before the nth frame after the pickup.
    /// </summary>
    public int Frame;
    /// <summary>
    /// Shifts every gesture later by this many frames; at 1000 no gesture frame is reached inside a
    /// symbol's window, so symbols go unanswered.
    /// </summary>
    public int Wait;
    public Transform Symbol;
    public readonly List<string> Tips = new List<string>();
    /// <summary>
    /// Tips already seen, so a tip object that stays under Parent_Tip across frames is recorded
    /// once.
    /// </summary>
    readonly HashSet<Transform> m_setTip = new HashSet<Transform>();

    public void Step()
    {
        // Input is sent before the step so the frame that follows is the one that sees it.
        Act(Frame + 1 - Wait);
        SCR_RefreshSymbolMgr mgr = SCR_RefreshSymbolMgr.Instance;
        // Copied before stepping, so whatever is missing afterwards left during this one frame.
        List<Transform> lstShown = new List<Transform>(mgr.lstItemShow);
        EngineHost.Step();
        Frame++;
        // If several leave in one frame, each adds to Picked but only the last in list order
        // becomes Symbol.
        foreach (Transform item in lstShown.Where(t => !mgr.lstItemShow.Contains(t)))
        {
            Symbol = item;
            Frame = 0;
            Picked++;
        }
        Transform tip = SCR_CarMoveMgr.Instance.transform.Find("Parent_Tip");
        for (int i = 0; i < tip.childCount; i++)
        {
            // HashSet.Add is false for a tip already recorded; combo counters are kept out so Tips
            // holds only ratings.
            if (m_setTip.Add(tip.GetChild(i)) && tip.GetChild(i).name != "COMBO(Clone)")
            {
                Tips.Add(tip.GetChild(i).name);
            }
        }
    }

    public void Run(float fSeconds)
    {
        // The 0.001 s margin stops a run from taking one extra frame when accumulated frame times
        // land a hair under the target.
        float fEnd = Time.time + fSeconds - 0.001f;
        while (Time.time < fEnd)
        {
            Step();
        }
    }

    public void RunUntil(Func<bool> done, float fMax)
    {
        float fEnd = Time.time + fMax;
        // done is tested before each step, so a condition already true costs no frame; the final
        // assert fails the test with the time reached.
        while (!done() && Time.time < fEnd)
        {
            Step();
        }
        Assert.True(done(), "timed out at " + Time.time);
    }

    void Act(int n)
    {
        HVRController pad = HVRController.m_Controller;
        // No gesture is sent before the first pickup or for an item without a SymItem.
        SymbolItem item = Symbol == null ? null : Symbol.GetComponent<SCR_SymbolItem>().SymItem;
        if (item == null)
        {
            return;
        }
        // Release frame for holds: 9 frames plus the leave time in frames at 60 a second, rounded
        // up; fLeaveTime 1 gives 69.
        int uEnd = 9 + Mathf.CeilToInt(item.fLeaveTime * 60);
        // A point on a 0.5-radius circle that turns 0.05 rad per frame, so a moving hold sees the
        // finger move on every frame.
        Vector2 vecPos = new Vector2(0.5f * Mathf.Cos(n * 0.05f), 0.5f * Mathf.Sin(n * 0.05f));
        // A tap is down and up in the same frame, on frame 9 (0.15 s at 60 frames a second, inside
        // the PERFECT span).
        if (item.uSymbolId == 1 && n == 9)
        {
            pad.TouchDown(Vector2.zero);
            pad.TouchUp();
        }
        // Swipe: touch, then move over 0.2 pad units
        else if (item.uSymbolId == 2 && n == 7)
        {
            pad.TouchDown(Vector2.zero);
        }
        else if (item.uSymbolId == 2 && n == 8)
        {
            pad.TouchMove(new Vector2(0.5f, 0));
        }
        else if (item.uSymbolId == 2 && n == 14)
        {
            // The swipe is released on frame 14, after the move at frame 8.
            pad.TouchUp();
        }
        // Holds: touch for the symbol's time, the finger kept moving round the pad
        else if (item.uSymbolId >= 4 && n == 7)
        {
            // Kinds 4 and up are all played as holds, pressed on frame 7.
            pad.TouchDown(vecPos);
        }
        else if (item.uSymbolId >= 4 && n > 7 && n < uEnd)
        {
            pad.TouchMove(vecPos);
        }
        else if (item.uSymbolId >= 4 && n == uEnd)
        {
            pad.TouchUp();
        }
    }
}

/// <summary>
/// The stage scene "Demo2Scene": a run, results, tutorial, pause, leaving.
/// </summary>
public class GameTests : EngineTest
{
    /// <summary>
    /// These shortcuts read the live scene objects, so they are only valid after a load.
    /// </summary>
    static Transform Car => SCR_CarMoveMgr.Instance.transform;
    static int Score => SCR_OperatorsSymbol.Instance.Score;
    static string Scene => SceneManager.GetActiveScene().name;

    static string Save(string strKey)
    {
        return CSSaveData.readData(strKey);
    }

    /// <summary>Loads a stage with the tutorial done.</summary>
    static StagePlayer Begin(int uChapter, int uStage)
    {
        // Without this key the scene starts the tutorial, as the tutorial tests show by loading
        // without it.
        CSSaveData.saveData("Guide", "Finish", "逻辑数据");
        CSGameApp.Instance.GameState.GameChapter = uChapter;
        CSGameApp.Instance.GameState.GameStage = uStage;
        Load("Demo2Scene");
        StagePlayer p = new StagePlayer();
        // One step runs the loaded scene's first frame before the caller reads its managers.
        p.Step();
        return p;
    }

    /// <summary>Plays a stage perfectly until the results show.</summary>
    static StagePlayer Play(int uChapter, int uStage)
    {
        StagePlayer p = Begin(uChapter, uStage);
        // Fails the test if the results window has not appeared within 25 s.
        p.RunUntil(() => Find("GameOver") != null, 25);
        return p;
    }

    /// <summary>Names of the active children, e.g. the shown hint or stars.</summary>
    static string Shown(Transform parent)
    {
        // For example, three lit stars read "Star1,Star2,Star3"; inactive children are left out.
        return string.Join(",", Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.name));
    }

    static void Press(ButtonType eButton)
    {
        HVRController.m_Controller.PressButton(eButton);
        // The half second lets the press be handled and any delayed scene change start.
        EngineHost.Run(0.5f);
    }

    /// <summary>Makes a symbol of that kind current, as the car does on reaching it.</summary>
    static void Open(int uKind, float fLeaveTime)
    {
        // For kind 4 the effect id is "1004" and the pool key "4符号模型".
        SymbolItem item = new SymbolItem { uSymbolId = uKind, fLeaveTime = fLeaveTime, sEffectId = "100" + uKind };
        GameObject go = CSObjectPoolMgr.GetGameObject(uKind + "符号模型", false);
        go.GetComponent<SCR_SymbolItem>().SetSymbolInfo(item, uKind + "符号模型");
        SCR_OperatorsSymbol.Instance.SetCurSymbol(item, go);
    }

    [Fact]
    public void PerfectRunShowsResultsSavesBestAndUnlocksNextStage()
    {
        StagePlayer p = Play(0, 1);
        Assert.NotEmpty(p.Tips);
        Assert.All(p.Tips, strTip => Assert.Equal("PERFECT(Clone)", strTip));
        // Buttons wait for the score roll and the sounds
        Press(ButtonType.Forward);
        Assert.Equal("Demo2Scene", Scene);
        // Waits out the score roll; the shown score must then equal the saved best.
        p.Run(3.5f);
        string strShown = Find("Score").GetComponent<Text>().text;
        Assert.True(int.Parse(strShown) > 0);
        Assert.Equal(strShown, Save("关卡0_1分数"));
        int uGrade = int.Parse(Save("关卡0_1等级"));
        Assert.True(uGrade >= 3, "grade " + uGrade);
        // The lit stars must match the saved grade, Star1 up to StarN.
        Assert.Equal(string.Join(",", Enumerable.Range(1, uGrade).Select(i => "Star" + i)), Shown(Find("Stars").transform));
        Assert.Equal("1", Save("最高章节"));
        Assert.Equal("1", Save("最高关卡"));

        // Once the results have settled, Forward leaves for the menu scene, where stage 1_1 now
        // shows as unlocked.
        Press(ButtonType.Forward);
        Assert.Equal("Demo2Scene_UI", Scene);
        Assert.True(Find("Stage1_1").transform.Find("UnLock").gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CountdownThenRunAndSymbolWithoutInputIsMissed()
    {
        StagePlayer p = Begin(0, 1);
        p.Wait = 1000;
        Transform cut = SCR_CarMoveMgr.Instance._CutDown.transform;
        Assert.Equal("Cut3", Shown(cut));
        // After 3.9 s the countdown reads Cut0 and the car has not yet left the origin.
        p.Run(3.9f);
        Assert.Equal("Cut0", Shown(cut));
        Assert.Equal(Vector3.zero, Car.position);
        p.RunUntil(() => p.Picked == 1, 8);
        // 0.35 s is more than the 0.3 s window, so the untouched symbol must be rated MISS and
        // score nothing.
        p.Run(0.35f);
        Assert.Equal(new[] { "MISS(Clone)" }, p.Tips);
        Assert.Equal(0, Score);
        Assert.False(p.Symbol.gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TutorialWaitsAtEachSymbolUntilDoneWellThenStartsStageZeroOne()
    {
        Load("Demo2Scene");
        // Gestures come 60 frames late, so the car has to stop and wait at each symbol.
        StagePlayer p = new StagePlayer { Wait = 60 };
        p.Step();
        Transform guide = SCR_CarMoveMgr.Instance._GameGuide.transform;
        Assert.Equal("Hint1", Shown(guide));
        Vector3 vecStart = Car.position;
        p.Run(2.9f);
        Assert.Equal(vecStart, Car.position);

        // Tapped at once, the first symbol rates BAD: the car goes on and the tap comes back
        p.RunUntil(() => p.Picked == 1, 6);
        HVRController.m_Controller.TouchDown(Vector2.zero);
        HVRController.m_Controller.TouchUp();
        // A tap in the pickup's own frame is too early, hence BAD.
        p.Step();
        Assert.Equal(new[] { "BAD(Clone)" }, p.Tips);
        // Then tap, swipe, hold and moving hold, each waited for under its own hint
        for (int k = 2; k <= 5; k++)
        {
            p.RunUntil(() => p.Picked == k, 6);
            Vector3 vecAt = Car.position;
            // The car must stand still for 0.9 s while hint k is shown; the delayed gesture then
            // rates PERFECT.
            p.Run(0.9f);
            Assert.Equal(vecAt, Car.position);
            Assert.Equal("Hint" + k, Shown(guide));
            p.RunUntil(() => p.Tips.Count == k, 3);
            Assert.Equal("PERFECT(Clone)", p.Tips[k - 1]);
        }
        Assert.Equal("Hint6", Shown(guide));
        SCR_CarMoveMgr car = SCR_CarMoveMgr.Instance;
        // After the last hint, 3.1 s is enough for the tutorial to save Guide=Finish and load
        // stage 0-1 as a new scene.
        EngineHost.Run(3.1f);
        Assert.Equal("Finish", Save("Guide"));
        Assert.Equal(0, CSGameApp.Instance.GameState.GameChapter);
        Assert.Equal(1, CSGameApp.Instance.GameState.GameStage);
        // A new stage scene, counting down without the tutorial
        Assert.NotSame(car, SCR_CarMoveMgr.Instance);
        Assert.Null(Find("Guide"));
        Assert.NotNull(Find("Cut3"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TutorialHoldTakenBackFromThePoolKeepsItsLength()
    {
        Load("Demo2Scene");
        EngineHost.Step();
        SCR_RefreshSymbolMgr mgr = SCR_RefreshSymbolMgr.Instance;
        // Tap and swipe done, the 1 s hold comes; done badly, its model goes back to the pool
        for (int i = 0; i < 2; i++)
        {
            // Finishing the last shown guide symbol twice moves the tutorial past the tap and
            // swipe to the hold.
            mgr.RemoveFinishGuide(mgr.lstItemShow.Last().GetComponent<SCR_SymbolItem>().SymItem);
            mgr.RefreshGuideGame();
        }
        Transform hold = mgr.lstItemShow.Last();
        Assert.Equal(15f, hold.localScale.z);
        // Returning the hold's model to the pool and refreshing must reuse that same object with
        // its 15-unit length.
        CSObjectPoolMgr.PushGameObject("4符号模型", hold.gameObject);
        mgr.RefreshGuideGame();
        Assert.Same(hold, mgr.lstItemShow.Last());
        Assert.Equal(15f, hold.localScale.z);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PauseStopsCarAndSongCancelResumesOkGoesToMenu()
    {
        StagePlayer p = Begin(0, 1);
        // 4.5 s is past the countdown, so the song is playing when the pause arrives.
        p.Run(4.5f);
        AudioSource song = Find("歌曲0(Clone)").GetComponent<AudioSource>();
        Assert.True(song.isPlaying);
        EngineHost.SendApplicationPause(true);
        Vector3 vecAt = Car.position;
        EngineHost.Run(1);
        Assert.Equal(vecAt, Car.position);
        Assert.False(song.isPlaying);
        Assert.NotNull(Find("PauseWnd"));
        Assert.NotNull(Find("PausePanel"));

        // Cancel closes the pause window; the car moves again and the song resumes.
        Click("Cancel");
        EngineHost.Run(1);
        Assert.Null(Find("PauseWnd"));
        Assert.NotEqual(vecAt, Car.position);
        Assert.True(song.isPlaying);

        EngineHost.SendApplicationPause(true);
        // Ok does not leave at once: the menu scene is active only after a further second.
        Click("Ok");
        Assert.Equal("Demo2Scene", Scene);
        EngineHost.Run(1);
        Assert.Equal("Demo2Scene_UI", Scene);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MutliLeavesStageForMenuAfterThreeSeconds()
    {
        Begin(1, 1);
        EngineHost.Run(1);
        // A Mutli press 1 s in leaves the scene unchanged; a press 2 s later goes to the menu.
        Press(ButtonType.Mutli);
        Assert.Equal("Demo2Scene", Scene);
        EngineHost.Run(2);
        Press(ButtonType.Mutli);
        Assert.Equal("Demo2Scene_UI", Scene);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LastStageShowsPassTipAndFireworksBeforeMenu()
    {
        StagePlayer p = Play(4, 4);
        p.Run(3.6f);
        // On the last stage, Forward first shows PassTip and fireworks instead of the Over window.
        Press(ButtonType.Forward);
        Assert.Equal("Demo2Scene", Scene);
        Assert.NotNull(Find("PassTip"));
        Assert.Null(Find("Over"));
        Assert.True(Find("烟花1(Clone)") != null || Find("烟花2(Clone)") != null);
        Press(ButtonType.Forward);
        Assert.Equal("Demo2Scene_UI", Scene);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void GradeIsScoreOverTargetInFifthsAbovePointSix()
    {
        Begin(0, 1);
        SCR_GameOver over = SCR_CarMoveMgr.Instance._wndOver;
        Transform stars = over._parentStar.transform;
        // Target 690: ratios 0.6, 0.65, 0.75, 0.85, 0.9, 0.95, each a new best
        int[] arrScore = { 414, 449, 518, 587, 621, 656 };
        string[] arrStars = { "Star1", "Star1,Star2", "Star1,Star2,Star3", "Star1,Star2,Star3,Star4", "Star1,Star2,Star3,Star4", "Star1,Star2,Star3,Star4,Star5" };
        Assert.Equal(690, CSChapterCfg.GetData(0, 1).Score);
        for (int i = 0; i < arrScore.Length; i++)
        {
            // Each call is a new best, so the stars shown follow the ratio to 690 alone: 414/690 =
            // 0.6 gives one star, 656/690 ≈ 0.95 gives five.
            over.ShowWnd(arrScore[i]);
            Assert.Equal(arrStars[i], Shown(stars));
        }
        // The best score and grade are kept
        over.ShowWnd(400);
        Assert.Equal("656", Save("关卡0_1分数"));
        Assert.Equal("5", Save("关卡0_1等级"));
        // Passing an earlier chapter's last stage keeps the top progress
        CSSaveData.saveData("最高章节", "2", "逻辑数据");
        CSSaveData.saveData("最高关卡", "3", "逻辑数据");
        CSGameApp.Instance.GameState.GameChapter = 1;
        CSGameApp.Instance.GameState.GameStage = 4;
        // Chapter 1 stage 4 is that chapter's last stage; the saved top progress 2,3 is higher and
        // must not be lowered.
        over.ShowWnd(540);
        Assert.Equal("5", Save("关卡1_4等级"));
        Assert.Equal("2,3", Save("最高章节") + "," + Save("最高关卡"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void HoldScoresPerSecondHeldAndRatesByTimeLeft()
    {
        StagePlayer p = Begin(0, 1);
        HVRController pad = HVRController.m_Controller;
        // kind, frames held (of 60), score: 150 or 190 a second, x1.2 under 0.3 s left, x0.7 from 0.6
        int[,] arrCase = { { 4, 45, 134 }, { 4, 33, 82 }, { 4, 21, 36 }, { 5, 45, 170 } };
        string[] arrTip = { "PERFECT", "GOOD", "BAD", "PERFECT" };
        for (int i = 0; i < arrTip.Length; i++)
        {
            int uBefore = Score;
            Open(arrCase[i, 0], 1);
            pad.TouchDown(new Vector2(0.5f, 0));
            // Example: 33 frames is 0.55 s; at 150 a second that is 82.5, saved as 82 with no
            // multiplier, since 0.45 s is left.
            for (int f = 0; f < arrCase[i, 1]; f++)
            {
                p.Step();
                // The finger moves 0.01 pad units a frame so moving holds keep seeing motion.
                pad.TouchMove(new Vector2(0.5f, 0.01f * f));
            }
            pad.TouchUp();
            p.Step();
            Assert.Equal(arrCase[i, 2], Score - uBefore);
            Assert.Equal(arrTip[i] + "(Clone)", p.Tips.Last());
        }
        // A moving hold whose finger stops ends at the next sample, early: BAD
        int uScore = Score;
        Open(5, 1);
        pad.TouchDown(new Vector2(0.5f, 0));
        // The finger never moves after touching down, so the moving hold ends early with part of
        // its points.
        p.Run(0.5f);
        Assert.Equal("BAD(Clone)", p.Tips.Last());
        Assert.InRange(Score - uScore, 1, 95);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ComboShowsItsDigitsAndEffectLevelAndMissResetsThem()
    {
        StagePlayer p = Begin(0, 1);
        for (int i = 0; i < 12; i++)
        {
            // Tapped on the ninth frame after opening, each kind 1 symbol rates PERFECT; twelve in
            // a row make the combo read 1 and 2.
            Open(1, 0);
            p.Run(8 / 60f);
            HVRController.m_Controller.TouchDown(Vector2.zero);
            HVRController.m_Controller.TouchUp();
            p.Step();
        }
        Assert.Equal(Enumerable.Repeat("PERFECT(Clone)", 12), p.Tips);
        Transform tip = Car.Find("Parent_Tip");
        Transform combo = Enumerable.Range(0, tip.childCount).Select(tip.GetChild).Last(t => t.name == "COMBO(Clone)");
        Assert.False(combo.Find("百").gameObject.activeSelf);
        Assert.Equal("1", Shown(combo.Find("十")));
        Assert.Equal("2", Shown(combo.Find("个")));
        // Level 2 from a combo of 8, level 3 from 25
        Assert.NotNull(Find("Effect_2"));
        Assert.Null(Find("Effect_3"));

        // No tap within 0.35 s is a MISS, which must also clear the combo effect.
        Open(1, 0);
        p.Run(0.35f);
        Assert.Equal("MISS(Clone)", p.Tips.Last());
        Assert.Null(Find("Effect_2"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LeftTurnStartsNextStraightAtEndPointAndCarFollowsIt()
    {
        // Stage 1-3: a left turn at 3 s (0.26 s long), then a swipe at 4.5 s
        StagePlayer p = Begin(1, 3);
        Transform roads = Find("Parent_Roads").transform;
        Transform turn = roads.GetChild(1);
        Transform straight = roads.GetChild(2);
        Transform end = turn.Find("End_Point");
        Assert.Contains("左转", turn.name);
        // The straight after the turn must begin exactly at the turn's End_Point and face the same
        // way, which is no longer world forward.
        Assert.True(Vector3.Distance(end.position, straight.position) < 0.001f);
        Assert.True(Vector3.Distance(end.forward, straight.forward) < 0.001f);
        Assert.True(Vector3.Distance(Vector3.forward, straight.forward) > 0.5f);

        p.Run(0.6f);
        Transform swipe = SCR_RefreshSymbolMgr.Instance.lstItemShow.Single(t => t.GetComponent<SCR_SymbolItem>().SymItem.fBornTime == 4.5f);
        // The swipe lies 4.5 - 3 - 0.26 = 1.24 s past the turn's end; times 15 that is 18.6 units
        // along the straight's axis from its origin, plus 0.1 up.
        Vector3 vecAlong = straight.position - straight.forward * ((4.5f - 3 - 0.26f) * 15) + Vector3.up * 0.1f;
        Assert.True(Vector3.Distance(vecAlong, swipe.position) < 0.01f, swipe.position.ToString());

        // When the car reaches the swipe it must face along the straight.
        p.RunUntil(() => p.Symbol == swipe, 10);
        Assert.True(Vector3.Distance(end.forward, Car.forward) < 0.01f);
        p.Run(0.3f);
        Assert.Equal(Enumerable.Repeat("PERFECT(Clone)", 2), p.Tips);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PerfectPlayPassesEveryStageWithEverySymbolCounted()
    {
        List<string> lstFail = new List<string>();
        for (int c = 0; c <= 4; c++)
        {
            // Chapter 0 has only stage 1; chapters 1 to 4 have stages 1 to 4.
            for (int s = 1; s <= (c == 0 ? 1 : 4); s++)
            {
                CSChapterCfg cfg = CSChapterCfg.GetData(c, s);
                // Only rows with TurnFlag -1 are counted as symbols; other rows are not expected
                // to give a rating tip.
                int uSymbols = CSSymbolCfg.GetData(cfg.StageId).Values.Count(x => x.TurnFlag == -1);
                StagePlayer p = Play(c, s);
                p.Run(2.2f);
                string strShown = Find("Score").GetComponent<Text>().text;
                string strGrade = Save("关卡" + c + "_" + s + "等级");
                // A stage fails if any symbol was not PERFECT, the shown score differs from the
                // live score, or the grade is below the unlock level.
                if (p.Tips.Count(x => x == "PERFECT(Clone)") != uSymbols || strShown != Score.ToString() || int.Parse(strGrade) < int.Parse(cfg.UnLockLevel))
                {
                    lstFail.Add(c + "-" + s + ": " + p.Tips.Count(x => x == "PERFECT(Clone)") + " of " + uSymbols + " PERFECT, shows " + strShown + " of " + Score + ", grade " + strGrade);
                }
            }
        }
        // Failures are gathered over all stages so one run reports every stage that fails.
        Assert.True(lstFail.Count == 0, string.Join("\n", lstFail));
        Assert.Empty(EngineHost.Exceptions);
    }
}
