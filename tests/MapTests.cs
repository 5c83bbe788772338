/*
 * Tests for the map scene, its entry into battle and the offline gold reward, all driven through
 * the EngineHost test host. The constructor resets the game, makes host exceptions rethrow and
 * routes every scene build through a hook that records its index in _Loaded; Dispose clears both
 * statics. The map tests set the player's progress, build scene 2 and check each MapController's
 * animation, labels and click result against the map table. The reward tests set a leave time with
 * LeftAgo or fake a pause with LeaveAndReturnAfter, then CollectReward steps the auto-fight screen
 * through to the gold it pays. LeftAgo must run before the scene opens, since it reinitialises the
 * player from the saved exit time.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The map and entering battle, and the offline reward.</summary>
public class MapTests : IDisposable
{
    /// <summary>
    /// Filled in order by the build hook. xUnit creates a new instance for each test, so the list
    /// starts empty in every test.
    /// </summary>
    readonly List<int> _Loaded = new List<int>();

    public MapTests()
    {
        TestGame.Reset();
        EngineHost.s_Rethrow = true;
        EngineHost.ClearPrefabs();
        HostScenes.RegisterPrefabs();
        // Cleared so the map scene takes its first-start path. The first test waits for the flag
        // to turn true, and the second test sets it true itself.
        Singleton<GlobalVariableManager>.Instance.m_IsBegin = false;
        // The scene-change screen (4) and the battle (1) as the start builds them.
        EngineHost.BuildScene = index => { _Loaded.Add(index); HostScenes.Build(index); };
    }

    /// <summary>
    /// The rethrow flag and the build hook are statics on EngineHost, so they would otherwise carry
    /// into tests of other classes.
    /// </summary>
    public void Dispose() { EngineHost.s_Rethrow = false; EngineHost.BuildScene = null; }

    /// <summary>
    /// Gives null while no message box exists, so callers can poll it with RunUntil.
    /// </summary>
    static MessageBoxController Box() { return UnityEngine.Object.FindObjectOfType<MessageBoxController>(); }

    /// <summary>The map scene as the start builds it; its maps 1..3 (before their Start may hide them).</summary>
    static MapController[] OpenMapScene()
    {
        HostScenes.Build(2);
        return new[] { Map(1), Map(2), Map(3) };
    }

    /// <summary>
    /// Looks the map up by object name, for example "Map2" for id 2. It fails with a null reference
    /// if that object is not in the scene.
    /// </summary>
    static MapController Map(int id) { return GameObject.Find("Map" + id).GetComponent<MapController>(); }

    /// <summary>
    /// Reads one string column of the map table row for the given id.
    /// </summary>
    static string Map(int id, string field) { return DataManager.MapDB.GetDataByNameByID<string>(id, field); }

    [Fact]
    public void MapStatesFollowPassedBossesAndTheFightingMapEntersBattle()
    {
        PlayerManager player = Singleton<PlayerManager>.Instance;
        // Progress at wave 100203 should show map 1 as done, map 2 as the one being fought and map
        // 3 as not yet reached.
        player.SaveGuide(4);
        player.PassMaxWaveID = 100203;
        MapController[] maps = OpenMapScene();
        // Waits up to 2 seconds of host time for the start sequence to set m_IsBegin. One extra
        // step then lets the maps apply their states.
        Assert.True(EngineHost.RunUntil(() => Singleton<GlobalVariableManager>.Instance.m_IsBegin, 2f));
        EngineHost.Step();

        Assert.Equal(Map(1, "FightDoneAction"), maps[0].m_BattleAnim.AnimationName);
        Assert.Equal(Map(1, "MapName") + DataManager.GetDocText(138), maps[0].m_WaveName.text);
        Assert.Equal(Map(2, "FightingAction"), maps[1].m_BattleAnim.AnimationName);
        Assert.Equal("13", maps[1].m_WaveNumber.text);
        Assert.Equal(Map(3, "NoneFightAction"), maps[2].m_BattleAnim.AnimationName);
        Assert.False(maps[2].m_Path.activeSelf);

        // Clicking a finished map only shows the doc-100007 tip under it and opens no battle
        // dialog.
        maps[0].BtnClick();
        Assert.Contains(maps[0].GetComponentsInChildren<Text>(), t => t.text == DataManager.GetDocText(100007));
        maps[1].BtnClick();
        EnterBattleController enter = UnityEngine.Object.FindObjectOfType<EnterBattleController>();
        Assert.Equal(Map(2, "MapName"), enter.m_BattleName.text);
        Assert.Equal(string.Format(DataManager.GetDocText(16), 13), enter.m_BattleNum.text);

        // Entering battle must build the scene-change screen (4) before the battle scene (1). The
        // exact order in _Loaded checks that no other scene is built in between.
        enter.EnterBattle();
        Assert.True(EngineHost.RunUntil(() => EngineHost.LastLoadedScene == 1, 2f));
        Assert.Equal(new[] { 4, 1 }, _Loaded);
    }

    [Fact]
    public void BackOnTheMapWithNoProgressTheFirstMapFightsAndLockedMapsOnlyShowATip()
    {
        // With the flag already set the scene skips the start sequence. With no progress, map 1
        // fights and its wave label shows 0.
        Singleton<GlobalVariableManager>.Instance.m_IsBegin = true;
        MapController[] maps = OpenMapScene();
        EngineHost.Step();

        Assert.Equal(Map(1, "FightingAction"), maps[0].m_BattleAnim.AnimationName);
        Assert.Equal("0", maps[0].m_WaveNumber.text);
        Assert.Equal(Map(2, "NoneFightAction"), maps[1].m_BattleAnim.AnimationName);
        // A locked map only shows the doc-100006 tip. The null check below proves no
        // EnterBattleController was created.
        maps[1].BtnClick();

        Assert.Contains(maps[1].GetComponentsInChildren<Text>(), t => t.text == DataManager.GetDocText(100006));
        Assert.Null(UnityEngine.Object.FindObjectOfType<EnterBattleController>());
    }

    static string LeftAgo(double seconds)
    {
        // Saved in the same yyyyMMddHHmmss form that the player's exit time is compared against.
        string time = DateTime.Now.AddSeconds(-seconds).ToString("yyyyMMddHHmmss");
        PlayerPrefs.SetString("PlayerExitTime", time);
        Singleton<PlayerManager>.Instance.Init();
        // Zeroed after Init, so the gold read later is the reward alone.
        Singleton<PlayerManager>.Instance.ZeroGold();
        return time;
    }

    static int GoldStacks(int waveID) { return DataManager.WaveDB.GetDataByNameByID<int>(waveID, "GoldStacks"); }

    /// <summary>
    /// Waits for the "lingjiang2" animation, collects, then closes the confirmation box. Unity's
    /// overloaded == reports the destroyed auto-fight screen as null, and the gold string is parsed
    /// as a long.
    /// </summary>
    static long CollectReward()
    {
        AutoFightController auto = UnityEngine.Object.FindObjectOfType<AutoFightController>();
        Assert.True(EngineHost.RunUntil(() => auto.m_Anim.AnimationName == "lingjiang2", 3f));
        auto.ObtainGold();
        Assert.True(EngineHost.RunUntil(() => Box() != null, 3f));
        Box().m_CenterBtn.onClick.Invoke();
        EngineHost.Step();
        Assert.True(auto == null);
        return long.Parse(Singleton<PlayerManager>.Instance.Gold);
    }

    [Fact]
    public void TwoDaysAwayTheMapOpensTheOfflineRewardCappedAtADay()
    {
        // The player has been away two days, but the expected reward counts only 86400 seconds.
        // Wave 100101's rate is raised to 50000, so 86400 × 50000 = 4,320,000,000, which is above
        // int.MaxValue (2,147,483,647) and must be summed as a long.
        string left = LeftAgo(2 * 86400);
        // A late wave's rate: a day of it passes the int range.
        DataManager.WaveDB.GetDataLineByID(100101).m_Line[DataManager.WaveDB.GetFieldByName("GoldStacks")] = 50000;
        Singleton<PlayerManager>.Instance.SaveGuide(4);
        OpenMapScene();
        Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<AutoFightController>() != null, 2f));

        Assert.Equal(86400L * GoldStacks(100101), CollectReward());
        // Collecting writes a new exit time, so the saved string no longer equals the one set.
        Assert.NotEqual(left, Singleton<PlayerManager>.Instance.ExitTime);
    }

    // The app leaves and comes back; the main UI's leaving time is set back as if the seconds had passed.
    static void LeaveAndReturnAfter(double seconds)
    {
        // The private field is set by reflection, so renaming it breaks this helper at run time.
        // It must be set between pause and resume, where the main UI measures the time away.
        EngineHost.SetApplicationPause(true);
        typeof(MainUIController).GetField("_PreFocusTime", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(UnityEngine.Object.FindObjectOfType<MainUIController>(), DateTime.Now.AddSeconds(-seconds));
        EngineHost.SetApplicationPause(false);
        EngineHost.Step();
    }

    [Fact]
    public void OfflineRewardNeedsMoreThan180SecondsAwayAndPaysAtThePassedWaveRate()
    {
        // 100 seconds is under the 180-second threshold, so no reward screen appears.
        LeftAgo(100);
        OpenMapScene();
        LeaveAndReturnAfter(100);
        Assert.Null(UnityEngine.Object.FindObjectOfType<AutoFightController>());

        // LeftAgo also reinitialises the player and zeroes gold, so the reward is measured from
        // nothing.
        LeftAgo(1000);
        Singleton<PlayerManager>.Instance.PassMaxWaveID = 100203;
        LeaveAndReturnAfter(1000);
        long gold = CollectReward();
        // The upper bound of 1003 seconds leaves room for time spent between setting the leave
        // time and paying.
        Assert.InRange(gold, 1000L * GoldStacks(100203), 1003L * GoldStacks(100203));
    }
}
