/*
 * Exercises the gun formation screen against real player data. FormationScreen assembles a screen
 * with a gun list parent, a cell prefab and five slots; GunBuffTests reuses it for the down bar.
 * Cell finds a listed gun's cell by the name ItemDB gives the id, and Single fails unless exactly
 * one cell shows that name. The tests choose a gun with UploadGun and click a slot with ClickGun.
 * They then check slot indexes, skill buffs on other guns, the refresh event count, and what
 * player.Init reloads from the save.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FormationTests
{
    internal static GunFormationUIController FormationScreen()
    {
        GunFormationUIController screen = GunKit.Make<GunFormationUIController>();
        screen.m_PrefabParent = new GameObject("GunList");
        screen.m_PrefabParent.transform.SetParent(screen.transform, false);
        GunFormationCellController cell = GunKit.Make<GunFormationCellController>();
        cell.m_SkillPrefab = GunKit.Make<SkillIconCellController>().gameObject;
        screen.m_GunCellPrefab = cell.gameObject;
        // Five slots, each parented under the screen so lookups from the screen find them.
        screen.m_GunSlots = new GunFormationSlotController[5];
        for (int i = 0; i < 5; i++)
        {
            screen.m_GunSlots[i] = GunKit.Make<GunFormationSlotController>();
            screen.m_GunSlots[i].transform.SetParent(screen.transform, false);
        }
        return screen;
    }

    static GunFormationCellController Cell(GunFormationUIController screen, int gunID)
    {
        string name = DataManager.ItemDB.GetDataByNameByID<string>(gunID, "ItemName");
        return screen.m_PrefabParent.GetComponentsInChildren<GunFormationCellController>().Single(c => c.m_GunName.text == name);
    }

    // A chosen bag gun clicked onto a slot takes it (the old gun goes to the bag, the skill
    // buffs follow equip and unequip); a chosen equipped gun swaps slots; saved, guns refreshed.
    [Fact]
    public void ChosenGunTakesTheClickedSlotOrSwapsWithIt()
    {
        TestGame.Reset();
        Singleton<GlobalVariableManager>.Instance.m_DestroyGun.Clear();
        PlayerManager player = Singleton<PlayerManager>.Instance;
        player.AddDefaultGun();
        // Skill 1002 on the pistol 10006 is what gives the equipped 10002 its AddAttackRatePer of
        // 1000, checked below.
        player.GetGunByID(10006).SkillList.Add(1002);
        // 10001 is saved into the bag, while 10002 is saved equipped in slot index 2.
        player.SaveGunPackageList(new GunModel(10001));
        GunModel second = new GunModel(10002);
        second.SlotIndex = 2;
        second.EquipGun(2);
        player.SaveGunPackageList(second);
        Assert.Equal(1000, second.AddAttackRatePer);

        int refreshed = 0;
        DelegetManager.OnRefreshGun onRefresh = () => refreshed++;
        Singleton<DelegetManager>.Instance.RefreshGun += onRefresh;
        try
        {
            GunFormationUIController screen = GunKit.Show(FormationScreen());
            GunFormationSlotController[] slots = screen.m_GunSlots;
            // Three cells: the default pistol, 10001 and 10002.
            Assert.Equal(3, screen.m_PrefabParent.GetComponentsInChildren<GunFormationCellController>().Length);

            // Choosing bag gun 10001 marks the first two slots as targets but not the third.
            Cell(screen, 10001).UploadGun();
            Assert.True(slots[0].m_Arrow.activeSelf);
            Assert.True(slots[1].m_Arrow.activeSelf);
            Assert.False(slots[2].m_Arrow.activeSelf);
            // Clicking slots[0] puts 10001 at slot index 1 and moves the pistol to the bag (0).
            // That takes the pistol's buff off 10002, refreshes once, and shows 10001's formatted
            // attack on the slot.
            slots[0].ClickGun();
            Assert.Equal(1, player.GetGunByID(10001).SlotIndex);
            Assert.Equal(0, player.GetGunByID(10006).SlotIndex);
            Assert.Equal(0, player.GetGunByID(10002).AddAttackRatePer);
            Assert.Equal(Utils.FormatGold(player.GetGunByID(10001).Attack.ToString()), slots[0].m_GunAttack.text);
            Assert.False(slots[0].m_Arrow.activeSelf);
            Assert.Equal(1, refreshed);

            // Choosing the equipped 10002 and clicking slots[0] swaps them: 10002 moves to index 1
            // and 10001 to index 2.
            Cell(screen, 10002).UploadGun();
            slots[0].ClickGun();
            Assert.Equal(1, player.GetGunByID(10002).SlotIndex);
            Assert.Equal(2, player.GetGunByID(10001).SlotIndex);
            Assert.Equal(2, refreshed);
            // Init reloads the save, and the used list comes back ordered by slot, 10002 then
            // 10001.
            player.Init();
            Assert.Equal(new[] { 10002, 10001 }, player.GetGunUsedList());
        }
        finally
        {
            Singleton<DelegetManager>.Instance.RefreshGun -= onRefresh;
        }
    }

    // Equipped guns that study skills for other guns (all guns, pistols) buff the
    // other slotted guns at once; unequipped, they take the buffs back.
    [Fact]
    public void SkillsForOtherGunsStudiedWhileEquippedReachThemUntilUnequipped()
    {
        TestGame.Reset();
        Singleton<GlobalVariableManager>.Instance.m_DestroyGun.Clear();
        PlayerManager player = Singleton<PlayerManager>.Instance;
        player.AddDefaultGun();
        GunModel pistol = player.GetGunByID(10006);
        // The pistol's crit rate is read at level 5 before any skill, as the baseline for both
        // checks below.
        pistol.CurLevel = 5;
        int crit = pistol.CritRate;
        player.SaveGunPackageList(new GunModel(10001));
        GunModel second = new GunModel(10002);
        second.SlotIndex = 2;
        second.CurLevel = 3;
        second.EquipGun(2);
        player.SaveGunPackageList(second);
        player.AddItem(30002, 1);
        player.AddItem(30001, 1);
        Transform sub = GunKit.SubWindow();

        GunCellController[] cells = GunKit.GunScreen().m_PrefabParent.GetComponentsInChildren<GunCellController>();
        // Each gun cell opens the study window in the sub window and studies once, with a step
        // after each study.
        foreach (GunCellController cell in cells)
        {
            cell.OpenStudySkill();
            sub.GetComponentInChildren<StudySkillController>().Study();
            EngineHost.Step();
        }
        Assert.Equal(new[] { 1002 }, pistol.SkillList);      // all guns attack faster
        Assert.Equal(new[] { 1003 }, second.SkillList);      // pistols crit more
        Assert.Equal(1000, second.AddAttackRatePer);
        // The pistol's crit rises by the BuffPercent of buffer row 3, taken from 10002's skill
        // 1003.
        Assert.Equal(crit + GunKit.Table(DataManager.BufferDB, 3, "BuffPercent"), pistol.CritRate);

        GunFormationUIController screen = GunKit.Show(FormationScreen());
        Cell(screen, 10001).UploadGun();
        // Putting 10001 onto slots[1], where 10002 sits, unequips 10002. It then loses the
        // pistol's attack buff, and the pistol loses 10002's crit buff.
        screen.m_GunSlots[1].ClickGun();
        Assert.Equal(0, second.SlotIndex);
        Assert.Equal(0, second.AddAttackRatePer);
        Assert.Equal(crit, pistol.CritRate);
    }
}
