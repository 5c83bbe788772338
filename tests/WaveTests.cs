using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Waves: from EnergyBarController's start through spawning, winning, losing, the boss and leaving.</summary>
public class WaveTests
{
    static PlayerManager Player { get { return Singleton<PlayerManager>.Instance; } }

    [Fact]
    public void NextWaveSpawnsOnThreeLanes_AllKilledPassesItAndStartsTheNext()
    {
        // Wave 100107 follows the last passed 100106: Path1 "100102", Path2 "100101;0;100101", Path3 "100102".
        BattleScene s = BattleScene.Begin(100106, 10002);
        EngineHost.Run(1.5f);

        Assert.Equal(new[] { 400f, 330f, 330f, 260f }, s.Monsters.Select(m => m.transform.localPosition.y).ToArray());
        Assert.Equal(new[] { MonsterPathTypes.MPT_UpPath, MonsterPathTypes.MPT_MiddlePath, MonsterPathTypes.MPT_MiddlePath,
            MonsterPathTypes.MPT_DownPath }, s.Monsters.Select(m => m.PathType).ToArray());

        // The gun kills them; WinWave saves the wave and GuideController's PassWave answer starts 100108.
        Assert.True(EngineHost.RunUntil(() => Player.LastPassWaveID == 100107, 60f));
        Assert.True(EngineHost.RunUntil(() => s.Monsters.Count == 3, 3f));
        Assert.Equal("8", s.Battle.m_WaveCount.text);
    }

    [Fact]
    public void BossWaveOutOfTime_IsLost_LoseTipsThenTheMapStartsAgain()
    {
        BattleScene s = BattleScene.Begin(100109);   // boss wave 100110: PT_LimitTime, 90 s
        EngineHost.Run(1f);
        Assert.Equal("90s", s.Battle.m_BattleTime.text);

        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<LoseTipsController>() != null, 95f, 0.1f));
        Assert.Equal(100010, Player.LastPassWaveID);   // a lost boss wave steps back 100 ids
        Assert.Empty(s.Monsters);

        Object.FindObjectOfType<LoseTipsController>().CloseUI();
        EngineHost.Run(1.5f);
        Assert.Equal(2, s.Monsters.Count);             // 100101 again: two slimes on Path2
        Assert.Null(Object.FindObjectOfType<LoseTipsController>());
    }

    [Fact]
    public void BossKilled_SummaryShowsTheBossDrop_NextGoesOnToTheNextMap()
    {
        BattleScene s = BattleScene.Begin(100109, 10002, 10003, 10002);
        long gold = long.Parse(Player.Gold);
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<SummaryUIController>() != null, 80f, 0.05f));

        GlobalVariableManager gv = Singleton<GlobalVariableManager>.Instance;
        Assert.Equal(100110, Player.LastPassWaveID);
        Assert.Equal(100121, Player.KillBossID);
        Assert.Equal(100, gv.m_BossDrop[40001]);          // boss drop groups "1;2;3", numbers "100;2;1"
        Assert.Equal(2, gv.m_BossDrop.Where(d => d.Key / 10000 == 3).Single().Value);
        Assert.Equal(1, gv.m_BossDrop.Where(d => d.Key / 10000 == 2).Single().Value);
        SummaryUIController summary = Object.FindObjectOfType<SummaryUIController>();
        Assert.Equal(3, summary.m_AwardParent.GetComponentsInChildren<BossAwardItemController>().Length);
        Assert.Equal("10", summary.m_PassNormalWave.text);
        // The drops are collected too: 100 gold, two parts, one stone.
        Assert.True(EngineHost.RunUntil(() => long.Parse(Player.Gold) - gold == 100, 3f));
        Assert.Equal(2, Player.GetLevelMaterialCount(30001) + Player.GetLevelMaterialCount(30002));
        Assert.Equal(1, Player.GetTrainStoneCount(20001) + Player.GetTrainStoneCount(20002));

        summary.NextWave();
        EngineHost.Run(1f);
        Assert.Equal(2, s.Monsters.Count);                // 100201: two goblins on Path2
    }

    [Fact]
    public void FightBossJumpsToTheBoss_LeaveBossStepsBack_LeavingTheBattleToo()
    {
        BattleScene s = BattleScene.Begin(100101);       // plays 100102, already passed below
        Player.PassMaxWaveID = 100105;
        EngineHost.Step();
        Assert.True(s.Battle.m_WaveBossFight.activeSelf);

        s.Battle.FightBoss();
        EngineHost.Run(1f);
        Assert.Equal(100109, Player.LastPassWaveID);
        Assert.True(s.Battle.m_WaveBossLeave.activeSelf);
        Assert.Single(s.Monsters);

        s.Battle.LeaveBoss();
        EngineHost.Run(2.5f);                              // end effect, then 100101 again
        Assert.Equal(100010, Player.LastPassWaveID);
        Assert.Equal(2, s.Monsters.Count);

        EngineHost.Run(1f);                               // past the repeat-click lock
        s.Battle.FightBoss();
        EngineHost.Step();
        var bar = new GameObject("DownBar");
        bar.SetActive(false);
        DownBarController down = bar.AddComponent<DownBarController>();
        down.m_Selecteds = new GameObject[0];
        bar.SetActive(true);
        Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex = UITypes.UIT_None;
        down.BackToMap();
        EngineHost.Run(0.5f);
        Assert.Equal(100010, Player.LastPassWaveID);      // leaving a boss wave steps back too
        Assert.Equal(4, EngineHost.LastLoadedScene);
    }

    [Fact]
    public void BuildingWave_IsLostOnlyWhenItsListedBuildingsStand()
    {
        BattleScene s = BattleScene.Begin(100204, 10002, 10003);   // 100205: PT_Building
        // The table lists building 1 only; list the upgraded tower 2 here, so that the entry read
        // decides and not a building 1 taken for every entry.
        GData waves = DataManager.WaveDB;
        waves.GetDataLineByID(100205).m_Line[waves.GetFieldByName("PassBuilding")] = "2";
        EngineHost.Run(1.5f);

        DelegetManager.DoBuildingCreate(1);             // as the Builder's MST_BuildingUpdate does: tower 1
        EngineHost.Step();
        Assert.Equal(2, s.Monsters.Count);              // tower 1 is not listed: play goes on
        Assert.True(EngineHost.RunUntil(() => Player.LastPassWaveID == 100205, 60f));   // all killed: won

        BattleScene t = BattleScene.Begin(100204);
        EngineHost.Run(1.5f);
        DelegetManager.DoBuildingCreate(1);
        EngineHost.Step();
        Assert.Empty(t.Monsters);                       // building 1 listed by the table stands: lost
        Assert.Equal(100204, Player.LastPassWaveID);
    }
}
