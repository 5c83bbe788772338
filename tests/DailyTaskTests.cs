/*
 * Tests the daily task screen reached from the map's bottom bar. The constructor resets the game,
 * sets the static EngineHost.s_Rethrow for the test and registers dialogs; Dispose clears
 * s_Rethrow so that it does not carry over to other tests. BottomBar builds a bar whose daily task
 * prefab holds four cells. OpenScreen passes wave 100210, opens the panel, runs a frame and finds
 * the screen. Task reads one int column of a task row from DataManager.DailyTaskDB, so the asserts
 * follow the table rather than fixed numbers.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The daily task screen.</summary>
public class DailyTaskTests : IDisposable
{
    public DailyTaskTests() { TestGame.Reset(); EngineHost.s_Rethrow = true; HostScenes.RegisterDialogs(); }
    public void Dispose() { EngineHost.s_Rethrow = false; }

    /// <summary>The map's bottom bar with the daily task panel as its prefab.</summary>
    static MapDownBarController BottomBar()
    {
        GameObject panel = MetaUi.Prefab("Test/DailyTaskUI");
        DailyTaskController screen = panel.AddComponent<DailyTaskController>();
        // Four cells, one for each task shown.
        screen.m_Cells = new DailyTaskCellController[4];
        for (int i = 0; i < 4; i++)
        {
            DailyTaskCellController cell = MetaUi.Add<DailyTaskCellController>(panel);
            cell.m_Award = MetaUi.Add<ItemController>(cell.gameObject);
            cell.m_Award.m_Sp = new Sprite[0];
            cell.m_Award.m_Icon = MetaUi.Image(cell.m_Award.gameObject);
            cell.m_Award.m_Border = MetaUi.Image(cell.m_Award.gameObject);
            cell.m_Award.m_ItemCount = MetaUi.Add<Text>(cell.m_Award.gameObject);
            cell.m_AwardNumber = MetaUi.Add<Text>(cell.gameObject);
            cell.m_CompleteNumber = MetaUi.Add<Text>(cell.gameObject);
            cell.m_TaskDesciption = MetaUi.Add<Text>(cell.gameObject);
            cell.m_ObtainBtn = MetaUi.Button(cell.gameObject);
            screen.m_Cells[i] = cell;
        }

        GameObject go = MetaUi.Root("MapDownBar");
        MapDownBarController bar = go.AddComponent<MapDownBarController>();
        bar.m_DailyTaskPrefab = panel;
        bar.m_PrefabParent = MetaUi.Child(go, "Panels").transform;
        bar.m_Selecteds = new[] { MetaUi.Child(go, "Sel1"), MetaUi.Child(go, "Sel2"), MetaUi.Child(go, "Sel3"), MetaUi.Child(go, "Sel4") };
        bar.m_TaskNew = MetaUi.Child(go, "TaskNew");
        bar.m_AchievementNew = MetaUi.Child(go, "AchievementNew");
        bar.m_MarketNew = MetaUi.Child(go, "MarketNew");
        go.SetActive(true);
        return bar;
    }

    static DailyTaskController OpenScreen()
    {
        Singleton<PlayerManager>.Instance.PassMaxWaveID = 100210;
        BottomBar().OpenTaskUI();
        EngineHost.Step();
        return UnityEngine.Object.FindObjectOfType<DailyTaskController>();
    }

    static int Task(int id, string field) { return DataManager.DailyTaskDB.GetDataByNameByID<int>(id, field); }

    [Fact]
    public void FirstOpenOfTheDayPicksOneTaskPerTypeAndTheAwardIsGrantedOnce()
    {
        PlayerManager player = Singleton<PlayerManager>.Instance;
        player.ZeroGold();
        // Fifty kills are counted for today before the screen first opens.
        for (int i = 0; i < 50; i++) player.AddTodayCondation(AchieveCompleteTypes.AT_KillMonsterCount);

        DailyTaskController screen = OpenScreen();

        int[] ids = player.DailyTaskList.Select(t => t.m_TaskID).ToArray();
        // One task each of complete types 3, 5, 6 and 14. The types are sorted before the compare
        // because the order in which they are picked can vary.
        Assert.Equal(new[] { 3, 5, 6, 14 }, ids.Select(id => Task(id, "CompleteType")).OrderBy(t => t));
        // A task's index in DailyTaskList is also its cell's index.
        int kill = Array.FindIndex(ids, id => Task(id, "CompleteType") == 3);
        int stone = Array.FindIndex(ids, id => Task(id, "CompleteType") == 5);
        DailyTaskCellController cell = screen.m_Cells[kill];
        Assert.Equal("50/" + Task(ids[kill], "CompleteNumber"), cell.m_CompleteNumber.text);
        Assert.Equal("0/" + Task(ids[stone], "CompleteNumber"), screen.m_Cells[stone].m_CompleteNumber.text);
        Assert.False(MetaUi.Enabled(screen.m_Cells[stone].m_ObtainBtn));

        int itemID = Task(ids[kill], "AwardItemID"), number = Task(ids[kill], "AwardNumber");
        // A second click must not grant the award again. Gold was zeroed above, so a gold award
        // must equal AwardNumber exactly.
        MetaUi.Click(cell.m_ObtainBtn);
        MetaUi.Click(cell.m_ObtainBtn);

        Assert.True(player.IsObtainedDailyTask(ids[kill]));
        if (itemID == 40001) Assert.Equal(number.ToString(), player.Gold);
        else Assert.Equal(number, player.GetLevelMaterialCount(itemID));
        Assert.Equal(DataManager.GetDocText(99), MetaUi.Label(cell.m_ObtainBtn));
    }

    [Fact]
    public void ReopeningTheSameDayShowsTheSavedTasksAndTheClaimedOneAsDone()
    {
        PlayerManager player = Singleton<PlayerManager>.Instance;
        // The saved tasks and the claim are read back by Init, as they would be on reopening the
        // same day.
        player.AddDailyTaskList(2);
        player.AddDailyTaskList(3);
        player.AddDailyTaskList(4);
        player.AddDailyTaskList(6);
        player.ObtainDailyTaskAward(2);
        player.Init();

        DailyTaskController screen = OpenScreen();

        Assert.Equal(new[] { 2, 3, 4, 6 }, player.DailyTaskList.Select(t => t.m_TaskID));
        // The claimed task 2 reads 50/50 and shows the done label even though no progress was
        // counted in this test.
        Assert.Equal("50/50", screen.m_Cells[0].m_CompleteNumber.text);
        Assert.Equal(DataManager.GetDocText(99), MetaUi.Label(screen.m_Cells[0].m_ObtainBtn));
        Assert.Equal("0/3", screen.m_Cells[3].m_CompleteNumber.text);
    }

    [Fact]
    public void TheTaskPanelOpensOnlyAfterWave100210()
    {
        // One wave short of the 100210 that OpenScreen sets. No panel opens, no tasks are picked,
        // and doc text 102 is shown with "Forest" and 10.
        Singleton<PlayerManager>.Instance.PassMaxWaveID = 100209;
        MapDownBarController bar = BottomBar();
        bar.OpenTaskUI();
        EngineHost.Step();

        Assert.Null(UnityEngine.Object.FindObjectOfType<DailyTaskController>());
        Assert.Empty(Singleton<PlayerManager>.Instance.DailyTaskList);
        Assert.Contains(bar.GetComponentsInChildren<Text>(), t => t.text == string.Format(DataManager.GetDocText(102), "Forest", 10));
    }
}
