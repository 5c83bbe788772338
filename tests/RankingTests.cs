/*
 * Runs each test against a separate RankingServer process on a loopback port, with RANKING_HOST
 * pointed at that port before any test code runs. Each test resets the game, drives HttpManager or
 * RankingDataUpdate, and advances the engine with EngineHost until the server's answer has been
 * handled. The tests then check joining and syncing, order by score, supports, the diamond
 * exchange, and that an error answer changes nothing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Ranking through RankingDataUpdate and HttpManager against the ranking server stand-in, which
/// each test starts on a free port of this machine.
/// </summary>
public class RankingTests : IDisposable
{
    /// <summary>
    /// Computed once for the whole test class, so every test's server binds this same port and
    /// RANKING_HOST never has to change.
    /// </summary>
    static readonly int Port = FreePort();
    Process _Server;

    [ModuleInitializer]
    internal static void PointHostAtStandIn()
    {
        // The module initializer runs when the assembly loads, so the host is already set before
        // any test touches HttpManager.
        Environment.SetEnvironmentVariable("RANKING_HOST", "http://127.0.0.1:" + Port + "/");
    }

    static int FreePort()
    {
        // Port 0 lets the system pick a free port; stopping the listener releases it for the
        // server to bind.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public RankingTests()
    {
        string dll = Path.Combine(AppContext.BaseDirectory, "RankingServer.dll");
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\" " + Port);
        info.RedirectStandardOutput = true;
        _Server = Process.Start(info);
        // ReadLine blocks until the server prints its first line, so no request is sent before it
        // is listening.
        Assert.StartsWith("listening", _Server.StandardOutput.ReadLine());

        TestGame.Reset();
        PlayerPrefs.DeleteAll();
        // The HttpManager singleton outlives each test, so its rank list is emptied by hand.
        Singleton<HttpManager>.Instance.m_RankList.Clear();
    }

    public void Dispose()
    {
        _Server.Kill();
        // Waiting for exit frees the port before the next test starts its own server on it.
        _Server.WaitForExit();
    }

    static HttpManager Http { get { return Singleton<HttpManager>.Instance; } }

    static TopTenController TopTen()
    {
        GameObject cell = new GameObject("Cell");
        TopTenCellController c = cell.AddComponent<TopTenCellController>();
        c.m_NickName = cell.AddComponent<Text>();
        c.m_Dps = new GameObject().AddComponent<Text>();
        c.m_MyRank = new GameObject().AddComponent<Text>();
        c.m_Logo = cell.AddComponent<Image>();
        c.m_Sp = new Sprite[0];
        c.m_AwardIcon = new GameObject().AddComponent<Image>();
        c.m_AwardIcon.sprite = new Sprite();
        // Four award sprites and an award icon are set on the cell because the ranking rows use
        // them.
        c.m_AwardSp = new Sprite[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };

        TopTenController top = TestGame.Add<TopTenController>();
        top.m_RankParent = new GameObject("Rows");
        top.m_RankCellPrefab = cell;
        top.m_NickName = top.gameObject.AddComponent<Text>();
        top.m_Dps = new GameObject().AddComponent<Text>();
        top.m_MyRank = new GameObject().AddComponent<Text>();
        top.m_Logo = new GameObject().AddComponent<Image>();
        top.m_Sp = new Sprite[0];
        return top;
    }

    [Fact]
    public void JoinAndSyncShowTheRankList()
    {
        Singleton<PlayerManager>.Instance.UserName = "alice";
        RankingDataUpdate update = TestGame.Add<RankingDataUpdate>();
        update.StartDataUpdate();
        TopTenController top = TopTen();
        int updates = 0;
        Http.UpdateRankUI += () => updates++;

        // The first round joins (op 1); the sync after it (op 2) answers on the next round.
        Assert.True(EngineHost.RunUntil(() => updates > 0, 60));
        Assert.True(Http.UserID > 0);
        // UserRank is zero-based while the row shows it one-based: rank 0 appears as "1".
        Assert.Equal(0, Http.UserRank);
        Assert.Equal("alice", Http.m_RankList[0].userName);

        TopTenCellController[] rows = top.m_RankParent.GetComponentsInChildren<TopTenCellController>();
        Assert.Single(rows);
        Assert.Equal("alice", rows[0].m_NickName.text);
        Assert.Equal("1", rows[0].m_MyRank.text);
    }

    [Fact]
    public void UsersRankByScoreAndSupportIsApplied()
    {
        Http.Init();
        Http.JoinRanking("999", 0, "low");
        EngineHost.Step();
        int low = Http.UserID;

        // UserID is cleared so that the next join registers a second user, which NotEqual
        // confirms.
        Http.UserID = 0;
        Http.JoinRanking("1.25k", 0, "high");
        EngineHost.Step();
        int high = Http.UserID;
        Assert.NotEqual(low, high);
        Assert.Equal(0, Http.UserRank);
        // "1.25k" ranks above "999", so scores are compared by value with the suffix applied (1250
        // > 999).
        Assert.Equal("high", Http.m_RankList[0].userName);
        Assert.Equal("low", Http.m_RankList[1].userName);

        int supported = -1;
        Http.UpdateSupportNum += (id, num) => { if (id == low) supported = num; };
        Http.Support(low);
        EngineHost.Step();
        Assert.Equal(1, supported);
        Assert.Equal(1, Http.SupportPoints);
        Assert.True(Http.IsSupported(low));

        // The ranking screen's exchange button sends nothing below thirty points (the server
        // would refuse it, and the refusal is logged).
        TopTenController top = TopTen();
        int refused = 0;
        // Any log line containing "op:6" means an exchange request was sent and refused.
        Application.LogCallback onLog = (text, trace, type) => { if (text.Contains("op:6")) refused++; };
        Application.logMessageReceived += onLog;
        top.ExchangeDiamond();
        EngineHost.Step();
        Application.logMessageReceived -= onLog;
        Assert.Equal(0, refused);

        // Thirty supports buy one exchange (op 6), which spends the points on the server.
        for (int i = 0; i < 29; i++)
        {
            // Each fan joins as a new user, then UserID goes back to high so that high gives the
            // support. One earlier support plus 29 here makes 30.
            Http.UserID = 0;
            Http.JoinRanking("1", 0, "fan" + i);
            EngineHost.Step();
            int fan = Http.UserID;
            Http.UserID = high;
            Http.Support(fan);
            EngineHost.Step();
        }
        Assert.Equal(30, Http.SupportPoints);
        top.ExchangeDiamond();
        EngineHost.Step();
        Assert.Equal(0, Http.SupportPoints);
    }

    [Fact]
    public void AnErrorAnswerLeavesTheStateAsItWas()
    {
        Http.Init();
        // No user 4242 was joined on the fresh server, so the sync gets an error answer.
        Http.UserID = 4242;
        Http.UserRank = 7;
        Http.UpdateRankingData();
        EngineHost.Step();
        Assert.Equal(4242, Http.UserID);
        Assert.Equal(7, Http.UserRank);
        Assert.Empty(Http.m_RankList);
    }
}
