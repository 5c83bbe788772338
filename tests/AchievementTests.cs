/*
 * Drives the achievement feature through the player singleton and hand-built UI. Kill counts go in
 * through Player.AddCondition, a tips controller built by Toast shows the title of a stage once it
 * finishes, and OpenList builds a cell prefab and a list controller, runs one frame and returns
 * the cells it made. Each test starts with TestGame.Reset so that counts and claims from other
 * tests are cleared. Rows are found by their shown name because their order depends on which stage
 * is finished and unclaimed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Achievements: counters, the toast, the list and claiming a stage.</summary>
public class AchievementTests
{
    static PlayerManager Player => Singleton<PlayerManager>.Instance;

    const AchieveCompleteTypes Kill = AchieveCompleteTypes.AT_KillMonsterCount;

    static AchievementTipsController Toast()
    {
        GameObject root = MetaUi.Root("AchievementTips");
        AchievementTipsController tips = root.AddComponent<AchievementTipsController>();
        tips.m_AchievementTitle = MetaUi.Add<Text>(root);
        tips.m_AchievementIcon = MetaUi.Image(root);
        tips.m_Sp = new Sprite[0];
        root.SetActive(true);
        return tips;
    }

    static AchievementCellController[] OpenList()
    {
        HostScenes.RegisterDialogs();
        GameObject cell = MetaUi.Prefab("AchievementCell");
        AchievementCellController c = cell.AddComponent<AchievementCellController>();
        c.m_Logo = MetaUi.Image(cell);
        c.m_AchieveName = MetaUi.Add<Text>(cell);
        c.m_CompleteNumber = MetaUi.Add<Text>(cell);
        c.m_Stars = new[] { MetaUi.Child(cell, "Star1"), MetaUi.Child(cell, "Star2"), MetaUi.Child(cell, "Star3") };
        c.m_ObtainBtn = MetaUi.Button(cell);
        c.m_Done = MetaUi.Child(cell, "Done");
        c.m_Sp = new Sprite[0];
        c.m_ExpBar = MetaUi.Add<Slider>(cell);

        GameObject root = MetaUi.Root("Achievements");
        AchievementController list = root.AddComponent<AchievementController>();
        list.m_AchievePrefab = cell;
        list.m_Parent = MetaUi.Child(root, "List").transform;
        root.SetActive(true);
        // The rows are read only after one frame has run on the list controller activated just
        // above.
        EngineHost.Step();
        return list.m_Parent.GetComponentsInChildren<AchievementCellController>();
    }

    /// <summary>
    /// Single throws when no row, or more than one row, shows the name, so every lookup also checks
    /// that the name is unique.
    /// </summary>
    static AchievementCellController Row(AchievementCellController[] rows, string name) => rows.Single(r => r.m_AchieveName.text == name);

    [Fact]
    public void CountersToastTheStageJustDoneAndTheListClaimsItAndMovesOn()
    {
        TestGame.Reset();
        AchievementTipsController toast = Toast();
        // Nine kills leave the toast empty; the tenth reaches the stage goal of 10, the "10/10"
        // asserted below, and only then does the title appear.
        for (int i = 0; i < 9; i++) Player.AddCondition(Kill);
        Assert.Equal("", toast.m_AchievementTitle.text);
        Player.AddCondition(Kill);
        Assert.Equal("Monster Hunter I", toast.m_AchievementTitle.text);

        // One row per chain, the finished and unclaimed stage first.
        AchievementCellController[] rows = OpenList();
        Assert.Equal(14, rows.Length);
        AchievementCellController row = rows[0];
        Assert.Equal(new[] { "Monster Hunter I", "10/10" }, new[] { row.m_AchieveName.text, row.m_CompleteNumber.text });
        Assert.True(MetaUi.Enabled(row.m_ObtainBtn));

        // Claiming moves the same row to the next stage, keeping the 10 kills toward its goal of
        // 50, so the button is greyed again.
        MetaUi.Click(row.m_ObtainBtn);
        Assert.True(Player.CheckAchieveDone(1));
        Assert.Equal(new[] { "Monster Hunter II", "10/50" }, new[] { row.m_AchieveName.text, row.m_CompleteNumber.text });
        Assert.False(MetaUi.Enabled(row.m_ObtainBtn));

        // Opened again, the chain shows its next stage.
        Assert.Equal("10/50", Row(OpenList(), "Monster Hunter II").m_CompleteNumber.text);
    }

    [Fact]
    public void AStageIsToastedOnceAndPassWaveStagesCountEachTheirOwnWave()
    {
        TestGame.Reset();
        AchievementTipsController toast = Toast();
        for (int i = 0; i < 10; i++) Player.AddCondition(Kill);
        // The title is cleared so that a second toast would show up in the assert below.
        toast.m_AchievementTitle.text = "";

        // Counted up to the same number again (after a restart): no second toast, also after the next Init.
        Player.RestartPlayerData();
        Player.Init();
        for (int i = 0; i < 10; i++) Player.AddCondition(Kill);
        Assert.Equal("", toast.m_AchievementTitle.text);

        // Explorer I asks for wave 100105 and Explorer II for 100110: the claim does not carry the count over.
        Player.PassMaxWaveID = 100105;
        AchievementCellController row = Row(OpenList(), "Explorer I");
        Assert.Equal("1/1", row.m_CompleteNumber.text);
        MetaUi.Click(row.m_ObtainBtn);
        Assert.Equal(new[] { "Explorer II", "0/1" }, new[] { row.m_AchieveName.text, row.m_CompleteNumber.text });
        Assert.False(MetaUi.Enabled(row.m_ObtainBtn));
    }
}
