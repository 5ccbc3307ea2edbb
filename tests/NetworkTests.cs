/*
 * Runs a local game server on a free loopback port for each test and stops it on Dispose, then
 * checks the game against it: the licence check while loading, the leaderboard in the menu, and
 * the score upload after a run. Post sends form fields to the server directly, to seed players or
 * read one back, and Text reads a label under a named row. The menu is loaded with the server's
 * URL, or with SERVER_DOWN for the failure paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using GameEngine.SaveData;
using GameLogic.Car;
using GameLogic.GameMain;
using GameServerStandIn;
using Xunit;

/// <summary>
/// The licence check, leaderboard and score upload against the server stand-in.
/// </summary>
public class NetworkTests : EngineTest, IDisposable
{
    readonly GameServer m_server;

    public NetworkTests()
    {
        // A free loopback port: let the system pick one, then release it for the server
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int nPort = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        m_server = new GameServer(nPort);
        m_server.Start();
    }

    /// <summary>
    /// The class lists IDisposable again, so a Dispose call through the interface reaches this
    /// method, which stops the server before the base cleanup.
    /// </summary>
    public new void Dispose()
    {
        m_server.Stop();
        base.Dispose();
    }

    static string Post(string strUrl, Dictionary<string, string> dictForm)
    {
        using (HttpClient client = new HttpClient())
        {
            // Blocks on Result; a status outside the success range throws, which fails the test.
            HttpResponseMessage reply = client.PostAsync(strUrl, new FormUrlEncodedContent(dictForm)).Result;
            reply.EnsureSuccessStatusCode();
            return reply.Content.ReadAsStringAsync().Result;
        }
    }

    static string Text(string strRow, string strLabel)
    {
        return Find(strRow).transform.Find(strLabel).GetComponent<Text>().text;
    }

    /// <summary>
    /// M closes the open rank or error window within 0.1 s.
    /// </summary>
    static void PressM()
    {
        HVRController.m_Controller.PressButton(HVRCORE.ButtonType.M);
        EngineHost.Run(0.1f);
    }

    static void LoadMenu(string strServer)
    {
        CSSaveData.saveData("Guide", "Finish", "逻辑数据");
        Load("Demo2Scene_UI", strServer);
        EngineHost.Run(0.5f);
    }

    [Fact]
    public void LicenceRefusalQuitsAndUnreachableServerOnlyLogs()
    {
        // With this server the licence is refused, and loading asks to quit within a second.
        Load("Loading", m_server.Url);
        EngineHost.Run(1);
        Assert.True(EngineHost.QuitRequested);
        Assert.Empty(EngineHost.Exceptions);

        // Server down: the error is logged and the game goes on
        EngineHost.Reset();
        StringWriter log = new StringWriter();
        EngineHost.LogWriter = log;
        // Without a URL the check cannot connect; it writes an Error: line to the log and the game
        // does not quit.
        Load("Loading");
        EngineHost.Run(1);
        Assert.False(EngineHost.QuitRequested);
        Assert.Contains("Error: ", log.ToString());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RankShowsTopListAndNewPlayersRow()
    {
        int[] arrScore = new int[] { 120, 300, 50 };
        // Three players seeded with 120, 300 and 50; the board lists them from high to low, and
        // rows 3 to 9 show --.
        for (int i = 0; i < arrScore.Length; i++)
        {
            Post(m_server.Url + "/users/update_user", new Dictionary<string, string>
            {
                { "device_id", "seed" + i }, { "user_name", "N" + i }, { "top_score", arrScore[i].ToString() },
            });
        }
        LoadMenu(m_server.Url);
        Click("Rank");
        EngineHost.Run(1);

        string[] arrName = new string[] { "N1", "N0", "N2" };
        string[] arrShown = new string[] { "300", "120", "50" };
        for (int i = 0; i < 10; i++)
        {
            Assert.Equal(i < 3 ? arrName[i] : "--", Text("Row" + i, "name"));
            Assert.Equal(i < 3 ? arrShown[i] : "--", Text("Row" + i, "score"));
        }
        // The new player is uploaded with 0 and a saved name P + three digits
        string strName = CSSaveData.readData("玩家姓名");
        Assert.Matches("^P[0-9]{3}$", strName);
        // The new player, absent from the seeds, comes fourth with 0.
        Assert.Equal(("4", strName, "0"), (Text("PlayerRow", "index"), Text("PlayerRow", "name"), Text("PlayerRow", "score")));

        PressM();
        Assert.Null(Find("ScoreWnd"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RankShowsErrorPanelWhenServerIsDown()
    {
        LoadMenu(SERVER_DOWN);
        Click("Rank");
        EngineHost.Run(0.5f);
        Assert.NotNull(Find("Error"));
        Assert.Null(Find("ScoreWnd"));

        PressM();
        Assert.Null(Find("Error"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ResultsUploadTotalOfBestScores()
    {
        CSSaveData.saveData("Guide", "Finish", "逻辑数据");
        // A saved best of 300 for stage 0_1 plus the 400 from this run gives the uploaded total of
        // 700.
        CSSaveData.saveData("关卡0_1分数", "300", "逻辑数据");
        CSSaveData.saveData("最高章节", "1", "逻辑数据");
        CSSaveData.saveData("最高关卡", "1", "逻辑数据");
        CSGameApp.Instance.GameState.GameChapter = 1;
        CSGameApp.Instance.GameState.GameStage = 1;
        Load("Demo2Scene", m_server.Url);
        EngineHost.Run(0.5f);

        // The call the game makes at the end of a run
        SCR_CarMoveMgr.Instance._wndOver.ShowWnd(400);
        EngineHost.Run(1);
        string strReply = Post(m_server.Url + "/users/get_user", new Dictionary<string, string>
        {
            { "device_id", SystemInfo.deviceUniqueIdentifier },
        });
        // get_user answers with an array whose first entry holds the player's top_score.
        Assert.Equal(700, JsonDocument.Parse(strReply).RootElement[0].GetProperty("top_score").GetInt32());

        // Back in the menu the leaderboard lists the player with that total
        SceneLoadMg.Instance.SceneLoad("Demo2Scene_UI");
        EngineHost.Run(0.5f);
        Click("Rank");
        EngineHost.Run(1);
        string strName = CSSaveData.readData("玩家姓名");
        // With no seeded players the player is first on the board with the 700 total.
        Assert.Equal((strName, "700"), (Text("Row0", "name"), Text("Row0", "score")));
        Assert.Equal(("1", "700"), (Text("PlayerRow", "index"), Text("PlayerRow", "score")));
        Assert.Empty(EngineHost.Exceptions);
    }
}
