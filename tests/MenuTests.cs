/*
 * Drives the chapter and stage menu from saved progress. LoadMenu writes key and value pairs into
 * one section of the save store and loads the menu scene, and Child finds named parts under a
 * button. The tests click, aim and press buttons, advance time, and check locks, warnings, chapter
 * paging, scene changes, quitting and the language of labels. LANG is set per case and restored in
 * a finally block, so a failing language check does not leak into later tests.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameEngine.SaveData;
using GameLogic.GameMain;
using Xunit;

public class MenuTests : EngineTest
{
    // Tutorial done, chapter 1 reached up to stage 3, 1_3 not graded.
    static void LoadMenu()
    {
        // Pairs of key and value saved in order; the 4 and 350 saved for stage 1_1 come back as
        // Level_4 and 350 on its button.
        string[] arrData = new string[] { "Guide", "Finish", "最高章节", "1", "最高关卡", "3", "关卡0_1等级", "5",
            "关卡1_1等级", "4", "关卡1_1分数", "350", "关卡1_2等级", "3" };
        for (int i = 0; i < arrData.Length; i += 2)
        {
            CSSaveData.saveData(arrData[i], arrData[i + 1], "逻辑数据");
        }
        Load("Demo2Scene_UI");
        EngineHost.Run(0.5f);
    }

    static GameObject Child(string strButton, string strPath)
    {
        return Find(strButton).transform.Find(strPath).gameObject;
    }

    static void AssertUnlocked(string strButton, string strScore, string strSprite)
    {
        // Both halves are checked, since a button showing Lock and UnLock at once would pass a
        // one-sided check.
        Assert.True(Child(strButton, "UnLock").activeSelf && !Child(strButton, "Lock").activeSelf);
        Assert.Equal(strScore, Child(strButton, "UnLock/Score").GetComponent<Text>().text);
        Assert.Equal(strSprite, Child(strButton, "UnLock/Level").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void SavedProgressSetsChapterAndStageLocks()
    {
        LoadMenu();
        Assert.NotNull(Find("Chapter1"));
        Assert.Null(Find("Chapter0"));
        AssertUnlocked("Stage1_1", "350", "Level_4");
        // A reached but ungraded stage shows score 0 and Level_0.
        AssertUnlocked("Stage1_3", "0", "Level_0");
        // Stage 4 lies past the saved limit of 3, so it stays locked.
        Assert.True(Child("Stage1_4", "Lock").activeSelf && !Child("Stage1_4", "UnLock").activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LockedStageWarnsAndUnlockedStageStarts()
    {
        LoadMenu();
        Click("Stage1_4");
        GameObject goWarn = Child("Stage1_4", "Warn");
        Assert.Contains(">B<", goWarn.GetComponentInChildren<Text>().text);
        // The warning is still up 2.65 s after the click and gone by 2.95 s.
        EngineHost.Run(2.65f);
        Assert.True(goWarn.activeSelf);
        EngineHost.Run(0.3f);
        Assert.False(goWarn.activeSelf);

        Click("Stage1_2");
        // Clicking an unlocked stage stores its chapter and stage in the game state and switches
        // to the game scene.
        Assert.Equal(1, CSGameApp.Instance.GameState.GameChapter);
        Assert.Equal(2, CSGameApp.Instance.GameState.GameStage);
        Assert.Equal("Demo2Scene", SceneManager.GetActiveScene().name);
        Assert.Empty(EngineHost.Exceptions);
    }

    // After the click chapter uChp shows, and Last, Next, Lang are on or off.
    static void ClickTo(string strButton, int uChp)
    {
        Click(strButton);
        EngineHost.Run(0.6f);
        Assert.NotNull(Find("Chapter" + uChp));
        Assert.Null(Find("Chapter" + (1 - uChp)));
        foreach (string strName in new string[] { "Last", "Next", "Lang" })
        {
            // Next is on only in chapter 0, Last and Lang only in chapter 1: for uChp 0, Next
            // gives true == true, on, and Last gives false == true, off.
            bool bOn = (strName == "Next") == (uChp == 0);
            Assert.Equal(bOn, Child(strName, "Enabled").activeSelf);
            Assert.Equal(!bOn, Child(strName, "Disabled").activeSelf);
            Assert.Equal(bOn, Find(strName).GetComponent<BoxCollider>().enabled);
        }
    }

    [Fact]
    public void LastNextLangMoveBetweenChapters()
    {
        LoadMenu();
        ClickTo("Last", 0);
        ClickTo("Next", 1);
        // Lang moves from chapter 1 back to 0 the same way Last does.
        ClickTo("Lang", 0);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void FirstLaunchGoesToGameAfterTwoSeconds()
    {
        // Without save data the menu switches to the game scene between 1.9 s and 2.1 s.
        Load("Demo2Scene_UI");
        EngineHost.Run(1.9f);
        Assert.Equal("Demo2Scene_UI", SceneManager.GetActiveScene().name);
        EngineHost.Run(0.2f);
        Assert.Equal("Demo2Scene", SceneManager.GetActiveScene().name);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Mutli is ignored for 3 s, then quits.
    static void AssertQuitAfterThreeSeconds()
    {
        // Advances to 2.8 s of total time whatever loading took; the press at 2.8 s falls inside
        // the 3 s and is ignored, the one at 3.1 s quits.
        EngineHost.Run(2.8f - Time.time);
        HVRController.m_Controller.PressButton(HVRCORE.ButtonType.Mutli);
        EngineHost.Run(0.3f);
        Assert.False(EngineHost.QuitRequested);
        HVRController.m_Controller.PressButton(HVRCORE.ButtonType.Mutli);
        EngineHost.Step();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void MutliQuitsFromMenuAndLoadingAfterThreeSeconds()
    {
        LoadMenu();
        AssertQuitAfterThreeSeconds();

        // Both resets clear the quit request and restart the clock, so the second check times from
        // zero again.
        EngineHost.Reset();
        HVRController.Reset();
        // The licence server is down: only logged.
        Load("Loading");
        AssertQuitAfterThreeSeconds();
        Assert.Empty(EngineHost.Exceptions);
    }

    static GameObject Hidden(GameObject go, GameObject goParent)
    {
        go.SetActive(false);
        if (goParent != null)
        {
            go.transform.parent = goParent.transform;
        }
        return go;
    }

    [Fact]
    public void SystemLanguagePicksTexts()
    {
        // The previous value may be null, and setting null back removes the variable again.
        string strLang = Environment.GetEnvironmentVariable("LANG");
        try
        {
            foreach (bool bChinese in new bool[] { true, false })
            {
                Environment.SetEnvironmentVariable("LANG", bChinese ? "zh_CN.UTF-8" : "en_US.UTF-8");
                LoadMenu();
                Assert.Equal(bChinese ? "第1关" : "NO.1", Child("Stage1_1", "UnLock/Name").GetComponent<Text>().text);
                Assert.Equal(bChinese ? "未解锁" : "UnLock", Child("Stage1_4", "Lock/LockText").GetComponent<Text>().text);
                Assert.Equal(bChinese, Child("Title", "CH_Lable_Level").activeSelf);
                // Labels inactive when the manager wakes are switched too
                GameObject goLabels = new GameObject("Labels");
                GameObject goEnglish = Hidden(new GameObject("EN_Label_Level"), goLabels);
                GameObject goChinese = Hidden(new GameObject("CH_Lable_Level"), goLabels);
                // LanguageMgr is created inactive so its parent array is in place before it wakes
                // on SetActive(true).
                GameObject goLang = Hidden(new GameObject("LanguageMgr"), null);
                goLang.AddComponent<GameLogic.UI.SCR_LanguageMgr>()._arrLangParent = new GameObject[] { goLabels };
                goLang.SetActive(true);
                Assert.Equal((!bChinese, bChinese), (goEnglish.activeSelf, goChinese.activeSelf));
                Assert.Empty(EngineHost.Exceptions);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("LANG", strLang);
        }
    }

    [Fact]
    public void PointerHighlightsAimedButtonAndKClicks()
    {
        LoadMenu();
        // Aiming moves the highlight to the aimed button only, and K clicks it, so the locked
        // stage shows its warning.
        Program.Aim("Stage1_1");
        EngineHost.Step();
        Assert.True(Child("Stage1_1", "SelectEffect").activeSelf);
        Program.Aim("Stage1_4");
        EngineHost.Step();
        Assert.False(Child("Stage1_1", "SelectEffect").activeSelf);
        Assert.True(Child("Stage1_4", "SelectEffect").activeSelf);
        Input.PressKey(KeyCode.K);
        EngineHost.Run(0.3f);
        Assert.True(Child("Stage1_4", "Warn").activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }
}
