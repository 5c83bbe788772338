/*
 * Tests for PlayerManager's saved profile. Each test changes the live player, then NextStart
 * resets the host and inits a fresh PlayerManager from what was saved, and the test compares the
 * results. Besides round-tripping values, the tests check the new-day reset, triggered by moving
 * TodayDayTime back one day, and RestartPlayerData, which clears progress but keeps guns,
 * materials and the finished guide.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The profile: PlayerManager's saves, the new-day reset and RestartPlayerData.</summary>
public class ProfileTests
{
    static PlayerManager Player => Singleton<PlayerManager>.Instance;

    const AchieveCompleteTypes Kill = AchieveCompleteTypes.AT_KillMonsterCount;

    /// <summary>The next start of the program: a new PlayerManager reads PlayerPrefs back from the file.</summary>
    static PlayerManager NextStart()
    {
        // Resets the host first, so the new instance sees only what was saved and none of the live
        // one's memory.
        EngineHost.Reset();
        PlayerManager next = new PlayerManager();
        next.Init();
        return next;
    }

    /// <summary>
    /// First throws if the player has no condition of that type.
    /// </summary>
    static int Lifetime(PlayerManager p, AchieveCompleteTypes type) => p.ConditionList.First(c => c.type == type).count;

    /// <summary>
    /// Each number becomes a cell whose index is its position, so 8, 16 saves 8 at 0 and 16 at 1.
    /// SetGridList saves them.
    /// </summary>
    static void SaveBoard(params int[] numbers)
    {
        GameObject board = MetaUi.Root("Board");
        GridCellController[] cells = numbers.Select((n, i) =>
        {
            GridCellController cell = MetaUi.Add<GridCellController>(board);
            cell.CellNumber = n;
            cell._cellIndex = i;
            return cell;
        }).ToArray();
        Player.SetGridList(cells);
    }

    [Fact]
    public void WhatIsSavedComesBackOnTheNextInit()
    {
        TestGame.Reset();
        Player.AddDefaultGun();
        Player.AddGold(1);
        Player.AddItem(10001, 1);
        GunModel gun = Player.GetGunByID(10001);
        gun.CurLevel = 4;
        gun.AddBuffs(new[] { 101 });
        gun.SkillList.Add(1003);
        Player.SaveGunPackageList(gun);
        Player.AddLevelMaterialList(30001, 3);
        Player.AddTrainStoneList(20002, 2);
        Player.SaveGuide(1);
        Player.SaveGuide(4);
        Player.AddCondition(Kill);
        Player.AddTodayCondation(Kill);
        Player.CostDayBuffCount();
        Player.AddDailyTaskList(2);
        Player.ObtainDailyTaskAward(2);
        Player.LastPassWaveID = 100104;
        Player.UserName = "Ann";
        SaveBoard(8, 16);

        PlayerManager next = NextStart();
        // The starting 999999999 gold plus the 1 added gives the string "1000000000".
        Assert.Equal("1000000000", next.Gold);
        // The default gun keeps slot 1, and the added gun takes slot 2.
        Assert.Equal(1, next.GetGunByID(10006).SlotIndex);
        GunModel back = next.GetGunByID(10001);
        Assert.Equal(new[] { 2, 4, 5 }, new[] { back.SlotIndex, back.CurLevel, back.AddAttack });
        Assert.Equal(new[] { 101 }, back.GunBufferList);
        Assert.Equal(new[] { 1003 }, back.SkillList);
        Assert.Equal(3, next.GetLevelMaterialCount(30001));
        Assert.Equal(2, next.GetTrainStoneCount(20002));
        Assert.True(next.IsPassGuideID(4));
        Assert.Equal(1, Lifetime(next, Kill));
        Assert.Equal(1, Lifetime(next, AchieveCompleteTypes.AT_GunCount));
        Assert.Equal(1, next.GetTodayConditionNum(Kill, 0));
        // One buff roll used from 10 leaves 9.
        Assert.Equal(9, next.DayBuffCount);
        Assert.True(next.IsObtainedDailyTask(2));
        // Setting LastPassWaveID also raised PassMaxWaveID to the same value.
        Assert.Equal(new[] { 100104, 100104 }, new[] { next.LastPassWaveID, next.PassMaxWaveID });
        Assert.Equal("Ann", next.UserName);
        Assert.Equal(new[] { "8@0", "16@1" }, next.GridList.Select(g => g.CellNumber + "@" + g.CellIndex));
    }

    [Fact]
    public void ANewDayResetsYesterdaysDailyCountersBuffRollsAndTasks()
    {
        TestGame.Reset();
        Player.AddCondition(Kill);
        Player.AddTodayCondation(Kill);
        Player.AddTodayCondation(Kill);
        Player.CostDayBuffCount();
        Player.AddDailyTaskList(1);
        int today = DateTime.Now.DayOfYear;
        // Yesterday's day of year; day 1 wraps to 365.
        PlayerPrefs.SetInt("TodayDayTime", today == 1 ? 365 : today - 1);

        PlayerManager next = NextStart();
        Assert.Equal(0, next.GetTodayConditionNum(Kill, 0));
        Assert.Equal(10, next.DayBuffCount);
        Assert.Empty(next.DailyTaskList);
        Assert.Equal(1, Lifetime(next, Kill));
        // Init stores today's day, so the reset is not repeated the same day.
        Assert.Equal(today, PlayerPrefs.GetInt("TodayDayTime"));

        // The reset was saved: a later start the same day reads the cleared counters.
        Assert.Equal(0, NextStart().GetTodayConditionNum(Kill, 0));
    }

    [Fact]
    public void RestartPlayerDataClearsProgressAndKeepsTheBag()
    {
        TestGame.Reset();
        Player.AddDefaultGun();
        Player.AddLevelMaterialList(30001, 3);
        Player.LastPassWaveID = 100104;
        Player.KillBossID = 100105;
        Player.AddCondition(Kill);
        Player.AddTodayCondation(Kill);
        Player.CostDayBuffCount();
        Player.AddDailyTaskList(1);
        SaveBoard(2, 4);
        Singleton<MarketManager>.Instance.Init();
        Singleton<MarketManager>.Instance.ObtainMarketAward(1);

        Player.RestartPlayerData();
        // Market claims are cleared on the live MarketManager straight away, without a restart.
        Assert.False(Singleton<MarketManager>.Instance.m_MarketList[1].m_IsObtainAward);

        PlayerManager next = NextStart();
        // Progress, counters, tasks and the board are cleared.
        Assert.Equal(new[] { 0, 0, 0 }, new[] { next.LastPassWaveID, next.PassMaxWaveID, next.KillBossID });
        Assert.Equal(0, Lifetime(next, Kill));
        Assert.Equal(0, next.GetTodayConditionNum(Kill, 0));
        Assert.Equal(10, next.DayBuffCount);
        Assert.Empty(next.DailyTaskList);
        Assert.Empty(next.GridList);
        // The guide stays finished. Gold returns to 999999999, and guns and materials are kept.
        Assert.True(next.IsFinishGuide());
        Assert.Equal("999999999", next.Gold);
        Assert.NotNull(next.GetGunByID(10006));
        Assert.Equal(3, next.GetLevelMaterialCount(30001));
    }
}
