using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using GameEngine.SaveData;
using GameLogic.GameMain;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine with a fresh save folder and the game's statics cleared.
/// </summary>
public abstract class EngineTest : IDisposable
{
    /// <summary>A loopback port nothing listens on.</summary>
    protected const string SERVER_DOWN = "http://127.0.0.1:9";

    protected readonly string m_strDir;

    protected EngineTest()
    {
        EngineHost.Reset();
        EngineHost.LogWriter = TextWriter.Null;
        m_strDir = Directory.CreateTempSubdirectory("vrgame").FullName;
        Application.persistentDataPath = m_strDir;
        SetStatic(typeof(CSSaveData), "m_AllData", new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>());
        SetStatic(typeof(test), "m_AllData", new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>());
        SetStatic(typeof(test), "_FileLocation", m_strDir);
        HVRController.Reset();
        Global.IsChinese = false;
        CSGameApp.Instance.GameState.GameChapter = 3;
        CSGameApp.Instance.GameState.GameStage = 2;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(m_strDir, true);
    }

    static void SetStatic(Type type, string strField, object value)
    {
        type.GetField(strField, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    }

    /// <summary>Registers the host's scenes and prefabs and loads one.</summary>
    protected static void Load(string strScene, string strServer = SERVER_DOWN)
    {
        Scenes.Register(strServer);
        EngineHost.LoadScene(strScene);
    }

    protected static GameObject Find(string strName)
    {
        return Program.Find(strName);
    }

    /// <summary>Aims the controller laser at a button and presses M.</summary>
    protected static void Click(string strName)
    {
        Assert.True(Program.Aim(strName));
        EngineHost.Step();
        HVRController.m_Controller.PressButton(HVRCORE.ButtonType.M);
        EngineHost.Run(0.3f);
    }
}
