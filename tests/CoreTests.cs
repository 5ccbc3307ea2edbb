using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using GameEngine.List;
using GameEngine.Loader;
using GameEngine.Polygon;
using GameEngine.SaveData;
using GameEngine.TextFile;
using GameEngine.TimeMgr;
using GameLogic.Config;
using GameLogic.Engine.DateTimes;
using Xunit;

/// <summary>
/// Save data, config tables, timed callbacks and the small engine utilities.
/// </summary>
public class CoreTests : EngineTest
{
    [Fact]
    public void SaveDataReadsBackFromCacheAndStore()
    {
        // CSSaveData keeps its XML in PlayerPrefs, test in a file under _FileLocation
        CheckSaver(typeof(CSSaveData), (k, v) => CSSaveData.saveData(k, v), (k, v) => CSSaveData.saveData(k, v), CSSaveData.readData);
        CheckSaver(typeof(test), (k, v) => test.saveData(k, v), (k, v) => test.saveData(k, v), test.readData);
        Assert.True(File.Exists(Path.Combine(m_strDir, "SOLROVAN_Music_1002.xml")));
    }

    static void CheckSaver(Type type, Action<string, string> saveText, Action<string, int> saveInt, Func<string, string> read)
    {
        Assert.Equal("", read("玩家姓名"));
        saveText("玩家姓名", "P123");
        saveInt("最高章节", 3);
        saveInt("最高章节", 4);
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal("P123", read("玩家姓名"));
            Assert.Equal("4", read("最高章节"));
            Assert.Equal("", read("最高关卡"));
            // Drop the in-memory cache: the second pass reads the stored XML
            type.GetField("m_AllData", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new Dictionary<string, Dictionary<string, string>>());
        }
    }

    [Fact]
    public void ConfigTablesLoadShippedRows()
    {
        CSChapterCfg pStage = CSChapterCfg.GetData(1, 2);
        Assert.Equal((12, 2, "13", "3", "歌曲1", 460, 2),
            (pStage.StageId, pStage.SceneId, pStage.UnLockStage, pStage.UnLockLevel, pStage.Music, pStage.Score, pStage.StateId));
        Assert.Equal(530, CSChapterCfg.GetData(0, 0).Score);
        Assert.Null(CSChapterCfg.GetData(5, 1));
        Assert.Null(CSChapterCfg.GetData(1, 5));

        CSSymbolCfg pSymbol = CSSymbolCfg.GetData(12)[4];
        Assert.Equal((8f, 5, "1005", 1f, -1), (pSymbol.Time, pSymbol.Type, pSymbol.EffectId, pSymbol.LeaveTime, pSymbol.TurnFlag));
        Assert.Equal(2, CSSymbolCfg.GetData(12)[3].TurnFlag);
        Assert.Equal(6, CSSymbolCfg.GetData(11).Count);
        Assert.Null(CSSymbolCfg.GetData(99));
        // Decimals read the same on a device whose culture writes a decimal comma
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            typeof(CSSymbolCfg).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { "Scene/Symbol/Symbol_1Cfg" });
            Assert.Equal(3.5f, CSSymbolCfg.GetData(11)[2].Time);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        // The Resources-text parser gives the same data rows as the loose-file reader
        string strText = File.ReadAllText(Application.dataPath + "/Resources/Cfg/Tgt/Scene/ChapterCfg.txt");
        Assert.Equal(CSCfgLoad.GetResStringDiy(strText)[3], CSCfgLoad.LoadTxtData("Scene/ChapterCfg")[3]);

        // A hot-update table in the resource path is read before the shipped ones
        FieldInfo resPath = typeof(CSCfgLoad).GetField("m_ResPath", BindingFlags.NonPublic | BindingFlags.Static);
        object strResPath = resPath.GetValue(null);
        resPath.SetValue(null, m_strDir + "/");
        Directory.CreateDirectory(m_strDir + "/Scene");
        File.WriteAllText(m_strDir + "/Scene/HotCfg.txt", "章节ID\t关卡序号\n7\t2\n");
        Assert.Equal("2", CSCfgLoad.LoadTxtData("Scene/HotCfg")[1]["关卡序号"]);
        resPath.SetValue(null, strResPath);
    }

    [Fact]
    public void TickMgrFiresOnFixedStepUntilUnregistered()
    {
        new GameObject("Tick").AddComponent<SCR_TickMgr>();
        // A callback that swaps its own tick for a new one gets the pooled tick back, placed by
        // RegisterTick alone: a lap of slots ahead in the list the callback emptied, or a slot
        // tick, unregistered before their first firing, or a short tick after some. Unregistered,
        // it goes back to the pool and nothing of it stays scheduled.
        foreach ((int uInterval, int nFirst, int nFires) in new[] { (1270, 0, 2), (50, 0, 4), (8, 25, 25) })
        {
            int nNew = 0;
            GameEngine.Tick.CSTick tickOld = null;
            GameEngine.Tick.CSTick tickNew = null;
            tickOld = SCR_TickMgr.RegisterTick(() =>
            {
                SCR_TickMgr.UnRegisterTick(tickOld);
                tickNew = SCR_TickMgr.RegisterTick(() => nNew++, uInterval);
            }, uInterval);
            EngineHost.Run(uInterval / 1000f + 0.03f);
            Assert.Same(tickOld, tickNew);
            nNew = 0;
            EngineHost.Run(nFirst * uInterval / 1000f);
            Assert.Equal(nFirst, nNew);
            SCR_TickMgr.UnRegisterTick(tickNew);
            nNew = 0;
            Assert.Same(tickNew, SCR_TickMgr.RegisterTick(() => nNew++, uInterval));
            EngineHost.Run(nFires * uInterval / 1000f);
            Assert.Equal(nFires, nNew);
            SCR_TickMgr.UnRegisterTick(tickNew);
        }

        int nCount = 0;
        GameEngine.Tick.CSTick tick = SCR_TickMgr.RegisterTick(() => nCount++, 50);
        EngineHost.Run(0.1f);
        Assert.Equal(2, nCount);

        SCR_TickMgr.UnRegisterTick(tick);
        EngineHost.Run(0.2f);
        Assert.Equal(2, nCount);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void UtilitiesWork()
    {
        // Removing the item the walk returns next skips it, the rest are visited
        CSLinkedList<int> lst = new CSLinkedList<int>();
        for (int i = 1; i <= 4; i++)
        {
            lst.Add(i);
        }
        List<int> lstSeen = new List<int>();
        foreach (int n in lst)
        {
            lstSeen.Add(n);
            if (n == 2)
            {
                lst.Remove(3);
            }
        }
        Assert.Equal(new[] { 1, 2, 4 }, lstSeen);

        // Closed square in the XZ plane
        Vector3[] arrSquare = { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 0, 2), new Vector3(0, 0, 2), new Vector3(0, 0, 0) };
        CSCheckPolygonPoint pCheck = CSCheckPolygonPoint.f_instance;
        Assert.True(pCheck.InPolygon(new Vector3(1, 5, 1), arrSquare));
        Assert.False(pCheck.InPolygon(new Vector3(3, 0, 1), arrSquare));
        Assert.True(pCheck.InPolygon(new Vector3(2, 0, 1), arrSquare));

        // A summer timestamp takes the summer offset, in a zone whose epoch was in winter time
        string strTz = Environment.GetEnvironmentVariable("TZ");
        try
        {
            Environment.SetEnvironmentVariable("TZ", "Europe/Berlin");
            CultureInfo.CurrentCulture.ClearCachedData();
            DateTime time = CSDateTimes.ConvertIntDateTime(1500000000);
            Assert.Equal(new DateTime(2017, 7, 14, 4, 40, 0), time);
            Assert.Equal(1500000000d, CSDateTimes.ConvertDateTimeInt(time));
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", strTz);
            CultureInfo.CurrentCulture.ClearCachedData();
        }

        TextFile.CreateFile(m_strDir, "log.txt", "one");
        TextFile.CreateFile(m_strDir, "log.txt", "two");
        Assert.Equal(new ArrayList { "one", "two" }, TextFile.LoadFile(m_strDir, "log.txt"));
        TextFile.DeleteFile(m_strDir, "log.txt");
        Assert.Null(TextFile.LoadFile(m_strDir, "log.txt"));

        CSTimeCheckPoint pPoint = new CSTimeCheckPoint();
        EngineHost.Run(0.5f);
        Assert.Equal(0.5f, pPoint.GetElapse(), 3);
        Assert.Empty(EngineHost.Exceptions);
    }
}
