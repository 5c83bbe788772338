/*
 * Builds gun screens from blank component trees and drives level up, skill icons and study through
 * them against the player singleton. GunKit.Make keeps each new object under an inactive holder
 * while reflection fills its empty fields, and GunScreen wires the nested cell prefabs before Show
 * takes the screen out of its holder. Each test starts from TestGame.Reset, acts through the cell
 * or study controller, then reads gold, levels, condition counts and saved data back from
 * PlayerManager, sometimes after Init reloads it. Handlers added to the shared DelegetManager
 * events are removed again in finally blocks.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Builds the gun screens the way their prefabs hold them: each object starts inactive under a
/// holder, and every empty public field of a component type (prefab fields excepted) gets a blank
/// child of its own, arrays an empty array. Show() lets a screen start.
/// </summary>
static class GunKit
{
    public static T Make<T>() where T : Component
    {
        GameObject holder = new GameObject("holder");
        // The holder is inactive, so the new object is inactive in hierarchy while its fields are
        // filled below.
        holder.SetActive(false);
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.SetParent(holder.transform, false);
        T c = go.AddComponent<T>();
        // Only public instance fields are touched; a field that already holds a value keeps it,
        // and a name ending in Prefab is left for the caller to wire.
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            if (f.GetValue(c) != null || f.Name.EndsWith("Prefab")) continue;
            // An array field gets a zero-length array of its element type, so code looping over it
            // sees an empty list.
            if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
            else if (t == typeof(GameObject)) f.SetValue(c, Child(go, f.Name));
            else if (t == typeof(Transform)) f.SetValue(c, Child(go, f.Name).transform);
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
            {
                // Abstract component types are skipped because AddComponent needs a concrete type,
                // so such a field stays null.
                Component added = Child(go, f.Name).AddComponent(t);
                if (added is ButtonController) Child(added.gameObject, "Label").AddComponent<Text>();
                f.SetValue(c, added);
            }
        }
        return c;
    }

    /// <summary>
    /// Names the child after the field it fills; passing false keeps the child's local transform
    /// values.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static T Show<T>(T c, Transform parent = null) where T : Component
    {
        // A null parent moves the object to the scene root, out of the inactive holder, so it
        // becomes active in hierarchy.
        c.transform.SetParent(parent, false);
        return c;
    }

    public static Transform SubWindow()
    {
        GameObject sub = new GameObject("SubWindow");
        // The tests later look under this tagged object for popups such as the unlock-buff and
        // study windows.
        sub.tag = "SubWindow";
        return sub.transform;
    }

    public static MessageBoxController Dialog()
    {
        // Finds an open dialog by type; with none open it gives null.
        return UnityEngine.Object.FindObjectOfType<MessageBoxController>();
    }

    public static GunCellController GunCellPrefab()
    {
        // Each nested prefab is built by Make and stays under its own inactive holder, so it
        // serves as a template, not a live object; the detail prefab shares the cell's skill
        // prefab.
        GunCellController cell = Make<GunCellController>();
        cell.m_SkillPrefab = Make<SkillIconCellController>().gameObject;
        cell.m_UnlockBuffPrefab = Make<GunUnlockBuffController>().gameObject;
        cell.m_GunDetailPrefab = Make<GunDetailController>().gameObject;
        cell.m_GunDetailPrefab.GetComponent<GunDetailController>().m_SkillPrefab = cell.m_SkillPrefab;
        cell.m_GunDetailPrefab.GetComponent<GunDetailController>().m_BuffPrefab = Make<EquipBuffCellController>().gameObject;
        StudySkillController study = Make<StudySkillController>();
        study.m_ItemCellPrefab = Make<ItemController>().gameObject;
        cell.m_StudySkillPrefab = study.gameObject;
        return cell;
    }

    /// <summary>The gun list screen, started: one cell per equipped gun.</summary>
    public static GunUIController GunScreen()
    {
        GunUIController screen = Make<GunUIController>();
        // Cells are created under this parent, which is where the tests look for them.
        screen.m_PrefabParent = new GameObject("GunList");
        screen.m_PrefabParent.transform.SetParent(screen.transform, false);
        screen.m_GunCellPrefab = GunCellPrefab().gameObject;
        // Show comes last, so the screen starts with its list parent and cell prefab already in
        // place.
        return Show(screen);
    }

    public static int Table(GData db, int id, string column)
    {
        // Reads an int cell of a data table by row ID and column name.
        return db.GetDataByNameByID<int>(id, column);
    }

    public static int ConditionCount(AchieveCompleteTypes type)
    {
        // First throws when the player has no condition of that type.
        return Singleton<PlayerManager>.Instance.ConditionList.First(c => c.type == type).count;
    }
}

public class GunLevelTests
{
    // The gun screen lists the equipped gun; level up pays the GunLevel gold of the current
    // level, raises level and attack, saves, opens the unlock-buff popup at OpenBuffLevel and
    // offers Study once a skill unlocks.
    [Fact]
    public void LevelUpPaysGoldRaisesAttackSavesAndOpensBuffPopupThenStudy()
    {
        TestGame.Reset();
        PlayerManager player = Singleton<PlayerManager>.Instance;
        player.AddDefaultGun();
        Transform sub = GunKit.SubWindow();
        GunUIController screen = GunKit.GunScreen();
        GunCellController cell = screen.m_PrefabParent.GetComponentsInChildren<GunCellController>().Single();
        Assert.Equal("Pistol", cell.m_GunName.text);
        Assert.Equal("1", cell.m_GunLevel.text);

        // The cost is read from the current level's row (level 1) before the level up; the
        // starting 999999999 gold minus it is the expected balance.
        int cost = GunKit.Table(DataManager.CannonLevelDB, 1, "CannonGold1");
        cell.LevelUp();
        GunModel gun = player.GetGunByID(10006);
        Assert.Equal(2, gun.CurLevel);
        Assert.Equal((999999999 - cost).ToString(), player.Gold);
        Assert.Equal(GunKit.Table(DataManager.CannonLevelDB, 2, "Attack1"), gun.Attack);
        Assert.Equal("2", cell.m_GunLevel.text);
        Assert.Equal(1, GunKit.ConditionCount(AchieveCompleteTypes.AT_LevelUp));
        // Level 2 is the pistol's OpenBuffLevel.
        Assert.NotNull(sub.GetComponentInChildren<GunUnlockBuffController>());
        Assert.True(cell.m_LevelUpBtn.gameObject.activeSelf);

        // Level 3 unlocks skill 1001: the row offers Study instead of level up.
        cell.LevelUp();
        Assert.True(cell.m_StudyBtn.activeSelf);
        Assert.False(cell.m_LevelUpBtn.gameObject.activeSelf);
        // Init reloads the player from saved data, so reading level 3 after it shows the level up
        // was saved.
        player.Init();
        Assert.Equal(3, player.GetGunByID(10006).CurLevel);
    }

    // Short of gold alerts with the cost and changes nothing; the top level stops.
    [Fact]
    public void LevelUpShortOfGoldAlertsAndTopLevelStops()
    {
        TestGame.Reset();
        PlayerManager player = Singleton<PlayerManager>.Instance;
        player.AddDefaultGun();
        GunCellController cell = GunKit.GunScreen().m_PrefabParent.GetComponentInChildren<GunCellController>();
        string alert = null;
        DelegetManager.OnShowShopAlert onAlert = msg => alert = msg;
        Singleton<DelegetManager>.Instance.ShowShopAlert += onAlert;
        try
        {
            // With no gold the level-up cost cannot be paid, so LevelUp alerts with the cost
            // formatted into text 100004.
            player.ZeroGold();
            cell.LevelUp();
            int cost = GunKit.Table(DataManager.CannonLevelDB, 1, "CannonGold1");
            Assert.Equal(string.Format(DataManager.GetDocText(100004), cost), alert);
            Assert.Equal(1, player.GetGunByID(10006).CurLevel);

            player.AddGold(999999999);
            alert = null;
            GunModel gun = player.GetGunByID(10006);
            // The table's row count is the top level; at it LevelUp must change neither the level
            // nor the gold, and raise no alert.
            gun.CurLevel = DataManager.CannonLevelDB.GetDataCount();
            cell.LevelUp();
            Assert.Equal(DataManager.CannonLevelDB.GetDataCount(), gun.CurLevel);
            Assert.Equal("999999999", player.Gold);
            Assert.Null(alert);
        }
        finally
        {
            Singleton<DelegetManager>.Instance.ShowShopAlert -= onAlert;
        }
    }

    // A skill icon whose logo holds no sprite yet takes the skill's sprite and shows the
    // unlock level.
    [Fact]
    public void ASkillIconWithoutASpriteTakesTheSkillsSprite()
    {
        TestGame.Reset();
        Singleton<PlayerManager>.Instance.AddDefaultGun();
        GunUIController screen = GunKit.GunScreen();
        SkillIconCellController icon = screen.m_PrefabParent.GetComponentsInChildren<SkillIconCellController>().First();
        // The sprite list is set after the screen has started, and DoRefreshGun redraws the row so
        // the icon picks it up.
        icon.m_Sp = new[] { new Sprite { name = "skill_evolve" } };
        DelegetManager.DoRefreshGun();
        Assert.Equal("skill_evolve", icon.m_SkillLogo.sprite.name);
        Assert.Equal("lv.3", icon.m_Cost.text);
    }

    /// <summary>
    /// Raises the default gun to level 3, where skill 1001 unlocks, builds the screen, opens study
    /// from the cell and returns the study popup found under sub.
    /// </summary>
    static StudySkillController OpenStudy(out GunCellController cell, Transform sub)
    {
        PlayerManager player = Singleton<PlayerManager>.Instance;
        player.AddDefaultGun();
        player.GetGunByID(10006).CurLevel = 3;
        cell = GunKit.GunScreen().m_PrefabParent.GetComponentInChildren<GunCellController>();
        cell.OpenStudySkill();
        return sub.GetComponentInChildren<StudySkillController>();
    }

    // Study spends the skill's items, the gun learns skill 1001, turns into Skill.GunID 11006
    // and takes manual skill 1; it is saved and the row follows the new gun.
    [Fact]
    public void StudySpendsItemsAndTheGunLearnsTurnsAndTakesTheManualSkill()
    {
        TestGame.Reset();
        PlayerManager player = Singleton<PlayerManager>.Instance;
        // Three of item 30001 cover the study; it spends two, leaving the one asserted below.
        player.AddItem(30001, 3);
        Transform sub = GunKit.SubWindow();
        GunCellController cell;
        StudySkillController study = OpenStudy(out cell, sub);
        Assert.True(study.m_StudyBtn.gameObject.activeSelf);

        study.Study();
        GunModel gun = player.GetGunByID(11006);
        Assert.NotNull(gun);
        Assert.Null(player.GetGunByID(10006));
        Assert.Equal(new[] { 1001 }, gun.SkillList);
        Assert.Equal(1, gun.ManualSkillID);
        Assert.Equal(2000, gun.AddAttackPer);
        Assert.Equal(GunKit.Table(DataManager.CannonLevelDB, 3, "Attack2"), gun.BaseAttack);
        Assert.Equal(DataManager.ItemDB.GetDataByNameByID<string>(11006, "ItemName"), cell.m_GunName.text);
        Assert.Equal(1, player.GetLevelMaterialCount(30001));
        // Study also costs 100 gold: 999999999 - 100 = 999999899.
        Assert.Equal("999999899", player.Gold);
        Assert.True(cell.m_LevelUpBtn.gameObject.activeSelf);
        Assert.False(cell.m_StudyBtn.activeSelf);
        // The study popup disappears only after a step, since its removal takes effect at the end
        // of the frame.
        EngineHost.Step();
        Assert.Null(sub.GetComponentInChildren<StudySkillController>());
        player.Init();
        Assert.Equal(new[] { 1001 }, player.GetGunByID(11006).SkillList);
    }

    // Short of items the Study button is off; ObtainFullStudyItem asks for the diamonds the
    // missing items cost and, confirmed, pays them and studies.
    [Fact]
    public void ObtainFullStudyItemPaysDiamondsForTheMissingItemsAndStudies()
    {
        TestGame.Reset();
        // Registering the dialogs lets ObtainFullStudyItem open its message box.
        HostScenes.RegisterDialogs();
        PlayerManager player = Singleton<PlayerManager>.Instance;
        Transform sub = GunKit.SubWindow();
        GunCellController cell;
        StudySkillController study = OpenStudy(out cell, sub);
        // With no 30001 held the Study button is off, and calling Study anyway leaves gun 10006
        // unchanged.
        Assert.False(study.m_StudyBtn.gameObject.activeSelf);
        study.Study();
        Assert.NotNull(player.GetGunByID(10006));

        study.ObtainFullStudyItem();
        MessageBoxController dialog = GunKit.Dialog();
        int price = Singleton<ShopManager>.Instance.GetShopItemPriceByID(30001);
        // Study needs two of item 30001 and none are held, so the asked price is 2 × the shop
        // price; confirming pays it and studies.
        Assert.Equal(string.Format(DataManager.GetDocText(79), 2 * price), dialog.m_Content.text);
        dialog.m_RightBtn.onClick.Invoke();
        Assert.Equal(1, GunKit.ConditionCount(AchieveCompleteTypes.AT_CostDiamondCount));
        Assert.Equal(new[] { 1001 }, player.GetGunByID(11006).SkillList);
    }
}
