/*
 * Covers the gun buff screen and the menus and popups around it: free and paid rolls, locks,
 * saving, choosing another gun, the unsaved-exit prompt, the detail popup, the strength menu's
 * gates and the new-gun popup. BuffPrefab and DownBar assemble screen prefabs from bare
 * components, and DownBar nests the buff screen and the formation screen so the bar can open them.
 * Gun saves a gun at a level and slot into the player's package. GroupIds lists the buff ids a
 * slot may roll by following the gun's DropGroups entry to its IdGroup. Start resets the game and
 * the shared selection state each test reads.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GunBuffTests
{
    static GunBuffController BuffPrefab()
    {
        GunBuffController buff = GunKit.Make<GunBuffController>();
        buff.m_LockCellPrefab = GunKit.Make<EquipBuffLockCellController>().gameObject;
        buff.m_FireEffect = GunKit.Make<Transform>().gameObject;
        // Five element sprites, one per element index the screen may show.
        buff.m_ElementSp = Enumerable.Range(0, 5).Select(i => new Sprite()).ToArray();
        GunSelectUIController select = GunKit.Make<GunSelectUIController>();
        // The select screen is its own list parent, so its cells are created under it.
        select.m_PrefabParent = select.gameObject;
        GunSelectCellController cell = GunKit.Make<GunSelectCellController>();
        cell.m_SkillPrefab = GunKit.Make<SkillIconCellController>().gameObject;
        select.m_GunCellPrefab = cell.gameObject;
        buff.m_GunChoicePrefab = select.gameObject;
        return buff;
    }

    static DownBarController DownBar()
    {
        DownBarController bar = GunKit.Make<DownBarController>();
        bar.m_PrefabParent = new GameObject("Panels");
        bar.m_PrefabParent.transform.SetParent(bar.transform, false);
        bar.m_GunBuffPrefab = BuffPrefab().gameObject;
        bar.m_GunUIPrefab = GunKit.Make<Transform>().gameObject;
        bar.m_GunFormationPrefab = FormationTests.FormationScreen().gameObject;
        return GunKit.Show(bar);
    }

    static GunModel Gun(int id, int level, int slot)
    {
        GunModel gun = new GunModel(id);
        gun.CurLevel = level;
        gun.SlotIndex = slot;
        Singleton<PlayerManager>.Instance.SaveGunPackageList(gun);
        return gun;
    }

    static string[] GroupIds(int gunID, int slot)
    {
        // DropGroups is a ';' list with one group id per slot; for slot 1, the second entry's
        // IdGroup is split on ';' again into candidate ids.
        string group = DataManager.GunPipeDB.GetDataByNameByID<string>(gunID, "DropGroups").Split(';')[slot];
        return DataManager.DropGroupDB.GetDataByNameByID<string>(int.Parse(group), "IdGroup").Split(';');
    }

    static void ConfirmIfAsked()
    {
        MessageBoxController dialog = GunKit.Dialog();
        // The right button's handler is invoked directly when a message box is open. With no box
        // open, only a frame is stepped.
        if (dialog != null) dialog.m_RightBtn.onClick.Invoke();
        EngineHost.Step();
    }

    static void Start(int selectedGun)
    {
        TestGame.Reset();
        HostScenes.RegisterDialogs();
        Singleton<GlobalVariableManager>.Instance.m_SelectedGunID = selectedGun;
        // The index starts at UIT_None, so any later value comes from the code under test.
        Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex = UITypes.UIT_None;
        Singleton<GlobalVariableManager>.Instance.m_DestroyGun.Clear();
    }

    // A free daily roll draws slot i from the gun's DropGroups entry i; SaveBuff puts the
    // rolled buffs on the gun and saves it.
    [Fact]
    public void FreeRollDrawsFromTheDropGroupsAndSaveBuffPutsThemOnTheGun()
    {
        Start(10006);
        PlayerManager player = Singleton<PlayerManager>.Instance;
        GunModel gun = Gun(10006, 2, 1);
        GunBuffController screen = GunKit.Show(BuffPrefab());
        // The free-roll label starts at 10.
        Assert.Equal(string.Format(DataManager.GetDocText(24), 10), screen.m_FreeCount.text);
        Assert.False(screen.m_SaveBtn.gameObject.activeSelf);

        // One roll uses a free roll (10 to 9). Its buffs stay unsaved, so UnSaveExit is true and
        // the save button shows until SaveBuff.
        screen.RefreshRandomBuff();
        Assert.Equal(9, player.DayBuffCount);
        Assert.True(screen.UnSaveExit());
        Assert.True(screen.m_SaveBtn.gameObject.activeSelf);
        screen.SaveBuff();
        Assert.False(screen.UnSaveExit());
        Assert.Equal(5, gun.GunBufferList.Count);
        for (int i = 0; i < 5; i++)
            Assert.Contains(gun.GunBufferList[i].ToString(), GroupIds(10006, i));
        Assert.Equal(1, GunKit.ConditionCount(AchieveCompleteTypes.AT_RandomBuffCount));
        int[] saved = gun.GunBufferList.ToArray();
        // Init reloads from the save, so an unchanged list proves SaveBuff saved it.
        player.Init();
        Assert.Equal(saved, player.GetGunByID(10006).GunBufferList);
    }

    // With the free rolls gone a roll costs 10 diamonds and 5 more per lock, a lock held over
    // the last free roll included; a locked slot keeps its buff.
    [Fact]
    public void PaidRollCostsTenPlusFivePerLockAndKeepsLockedSlots()
    {
        Start(10006);
        PlayerManager player = Singleton<PlayerManager>.Instance;
        GunModel gun = Gun(10006, 2, 1);
        // Five known buffs are put on, and the free count is brought down to one, so the next roll
        // is the last free one.
        gun.AddBuffs(new[] { 101, 121, 131, 141, 151 });
        while (player.DayBuffCount > 1) player.CostDayBuffCount();
        GunBuffController screen = GunKit.Show(BuffPrefab());
        EquipBuffLockCellController[] cells = screen.m_BuffParent.GetComponentsInChildren<EquipBuffLockCellController>();
        cells[0].LockBuff();
        cells[1].LockBuff();
        // While a free roll remains, no cost is shown even with two locks.
        Assert.Equal(string.Empty, screen.m_CostCount.text);

        screen.RefreshRandomBuff();
        Assert.Equal(0, player.DayBuffCount);
        Assert.True(screen.m_Diamond.activeSelf);
        // With no free rolls left, the cost is 10 plus 5 per lock: two locks give 20, and
        // unlocking slot 1 gives 15.
        Assert.Equal("20", screen.m_CostCount.text);
        cells[1].LockBuff();
        Assert.Equal("15", screen.m_CostCount.text);

        screen.RefreshRandomBuff();
        // The paid roll is confirmed if a prompt appears, and one diamond spend and a second roll
        // are counted.
        ConfirmIfAsked();
        Assert.Equal(1, GunKit.ConditionCount(AchieveCompleteTypes.AT_CostDiamondCount));
        Assert.Equal(2, GunKit.ConditionCount(AchieveCompleteTypes.AT_RandomBuffCount));
        screen.SaveBuff();
        // Slot 0 stayed locked through the paid roll, so it keeps buff 101.
        Assert.Equal(101, gun.GunBufferList[0]);
    }

    // The buff screen opened from the unlock popup chooses another gun through the gun
    // select screen (only guns at their OpenBuffLevel); leaving with unsaved rolls asks first:
    // one button saves and stays, the other leaves unsaved.
    [Fact]
    public void GunSelectAndUnsavedExitPromptThroughTheDownBar()
    {
        Start(0);
        GunModel pistol = Gun(10006, 2, 1);
        Gun(10001, 1, 0);
        // The pistol is at level 2 and equipped; 10001 (level 1) and 10002 (level 3) are in the
        // bag.
        Gun(10002, 3, 0);
        DownBarController bar = DownBar();
        GunUnlockBuffController popup = GunKit.Show(GunKit.Make<GunUnlockBuffController>());
        popup.SetData(10002);
        // Opened from the unlock popup for 10002, the buff screen shows 10002's name.
        popup.OpenBuffUI();
        GunBuffController buff = bar.m_PrefabParent.GetComponentInChildren<GunBuffController>();
        Assert.Equal(DataManager.ItemDB.GetDataByNameByID<string>(10002, "ItemName"), buff.m_GunName.text);

        buff.ChoiceGun();
        Assert.Equal(UITypes.UIT_GunBuffSelect, Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex);
        EngineHost.Step();
        GunSelectCellController[] choices = bar.m_PrefabParent.GetComponentsInChildren<GunSelectCellController>();
        // Only two guns are offered, and 10001 at level 1 is left out.
        Assert.Equal(2, choices.Length);
        Assert.DoesNotContain(choices, c => c.m_GunName.text == DataManager.ItemDB.GetDataByNameByID<string>(10001, "ItemName"));
        choices.Single(c => c.m_GunName.text == "Pistol").SelectGun();
        EngineHost.Step();
        // Picking the pistol leaves exactly one buff screen, now for the pistol, and sets the
        // index back to UIT_GunBuff.
        buff = bar.m_PrefabParent.GetComponentsInChildren<GunBuffController>().Single();
        Assert.Equal("Pistol", buff.m_GunName.text);
        Assert.Equal(UITypes.UIT_GunBuff, Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex);

        buff.RefreshRandomBuff();
        // With an unsaved roll, leaving keeps the buff index and opens a prompt. Its right button
        // saves the five buffs, and the screen stays.
        bar.OpenGunUI();
        Assert.Equal(UITypes.UIT_GunBuff, Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex);
        GunKit.Dialog().m_RightBtn.onClick.Invoke();
        Assert.Equal(5, pistol.GunBufferList.Count);
        EngineHost.Step();
        Assert.NotNull(bar.m_PrefabParent.GetComponentInChildren<GunBuffController>());

        int[] saved = pistol.GunBufferList.ToArray();
        // A second unsaved roll, confirming its cost if asked. The prompt's left button leaves to
        // UIT_Gun, removes the screen and keeps the last saved buffs.
        buff.RefreshRandomBuff();
        ConfirmIfAsked();
        bar.OpenGunUI();
        GunKit.Dialog().m_LeftBtn.onClick.Invoke();
        EngineHost.Step();
        Assert.Equal(UITypes.UIT_Gun, Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex);
        Assert.Null(bar.m_PrefabParent.GetComponentInChildren<GunBuffController>());
        Assert.Equal(saved, pistol.GunBufferList);
    }

    // The detail popup shows the gun; below OpenBuffLevel a tip names that level, from it
    // five buff rows show the gun's buffs.
    [Fact]
    public void GunDetailShowsTheGunAndItsBuffRowsFromOpenBuffLevel()
    {
        Start(0);
        Transform sub = GunKit.SubWindow();
        GunModel gun = Gun(10006, 1, 1);
        GunCellController cell = GunKit.GunScreen().m_PrefabParent.GetComponentInChildren<GunCellController>();
        cell.OpenDetail();
        GunDetailController detail = sub.GetComponentInChildren<GunDetailController>();
        Assert.Equal("Pistol", detail.m_GunName.text);
        Assert.Equal("1", detail.m_GunLevel.text);
        Assert.Equal(Utils.FormatGold(gun.Attack.ToString()), detail.m_Attack.text);
        // At level 1 the tip names level 2 as the level where buffs open.
        Assert.Equal(string.Format(DataManager.GetDocText(31), 2), detail.m_BuffTips.text);
        detail.CloseUI();
        EngineHost.Step();

        // At level 2 with one buff there are five rows: the first shows that buff, and the second
        // shows the no-buff text.
        gun.CurLevel = 2;
        gun.AddBuffs(new[] { 101 });
        cell.OpenDetail();
        detail = sub.GetComponentInChildren<GunDetailController>();
        EquipBuffCellController[] rows = detail.m_BuffParent.GetComponentsInChildren<EquipBuffCellController>();
        Assert.Equal(5, rows.Length);
        Assert.NotEqual(string.Empty, rows[0].m_Content.text);
        Assert.Equal(DataManager.GetDocText(17), rows[1].m_NoBuff.text);
    }

    // The strength menu opens the train stone screen only after wave 100110 and the buff
    // screen only once a gun reached its OpenBuffLevel; otherwise a tip says why.
    [Fact]
    public void StrengthMenuGatesTrainStoneByWaveAndBuffsByGunLevel()
    {
        Start(0);
        PlayerManager player = Singleton<PlayerManager>.Instance;
        GunModel gun = Gun(10006, 1, 1);
        Transform panels = new GameObject("Panels").transform;
        StrengthUIController strength = GunKit.Make<StrengthUIController>();
        strength.m_TrainStonePrefab = GunKit.Make<Transform>().gameObject;
        strength.m_GunBuffPrefab = BuffPrefab().gameObject;
        strength.m_TrainStoneEffect = GunKit.Make<Transform>().gameObject;
        strength.m_GunBuffEffect = strength.m_TrainStoneEffect;
        GameObject menu = strength.gameObject;
        // The menu is registered as a prefab, and a fresh copy is instantiated whenever needed,
        // because opening the buff screen removes the menu from panels.
        EngineHost.RegisterPrefab("Tests/StrengthMenu", menu);
        strength = GunKit.Show(UnityEngine.Object.Instantiate(menu).GetComponent<StrengthUIController>(), panels);

        // At level 1 and with wave 100110 not passed, both calls only relabel their buttons: one
        // with the map name and wave index, the other with DocText 76.
        strength.OpenTrainStoneUI();
        strength.OpenGunBuffUI();
        int mapID = DataManager.WaveDB.GetDataByNameByID<int>(100110, "MapID");
        string waveTip = string.Format(DataManager.GetDocText(75), DataManager.MapDB.GetDataByNameByID<string>(mapID, "MapName"),
            DataManager.WaveDB.GetDataByNameByID<int>(100110, "WaveIndex"));
        Assert.Equal(waveTip, strength.m_TrainStoneBtn.GetComponentInChildren<Text>().text);
        Assert.Equal(DataManager.GetDocText(76), strength.m_GunBuffBtn.GetComponentInChildren<Text>().text);

        gun.CurLevel = 2;
        // At level 2 the buff screen opens in panels and the menu is removed.
        strength.OpenGunBuffUI();
        EngineHost.Step();
        Assert.Null(panels.GetComponentInChildren<StrengthUIController>());
        Assert.NotNull(panels.GetComponentInChildren<GunBuffController>());
        Assert.Equal(UITypes.UIT_GunBuff, Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex);

        strength = GunKit.Show(UnityEngine.Object.Instantiate(menu).GetComponent<StrengthUIController>(), panels);
        // With wave 100110 passed, the train stone screen opens.
        player.LastPassWaveID = 100110;
        strength.OpenTrainStoneUI();
        Assert.Equal(UITypes.UIT_TrainStone, Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex);
    }

    // The new-gun popup: equipped at once it offers one button, into the bag it offers to
    // change the formation, which opens the formation screen through the down bar.
    [Fact]
    public void NewGunPopupShowsTheGunAndReplayOpensTheFormation()
    {
        Start(0);
        Gun(10006, 1, 1);
        DownBarController bar = DownBar();
        GunCongratulationController auto = GunKit.Show(GunKit.Make<GunCongratulationController>());
        // For a gun equipped at once, the popup asks DocText 27 and offers only the center button.
        auto.SetAutoGun(10006);
        Assert.Equal("Pistol", auto.m_GunName.text);
        Assert.Equal(DataManager.GetDocText(27), auto.m_Question.text);
        Assert.False(auto.m_LeftBtn.activeSelf);
        Assert.True(auto.m_CenterBtn.activeSelf);

        GunCongratulationController replay = GunKit.Show(GunKit.Make<GunCongratulationController>());
        // For a gun placed in the bag, it asks DocText 26 with no center button. ReplayGun closes
        // the popup and has the bar open the formation screen.
        replay.SetReplayGun(10006);
        Assert.Equal(DataManager.GetDocText(26), replay.m_Question.text);
        Assert.False(replay.m_CenterBtn.activeSelf);
        replay.ReplayGun();
        EngineHost.Step();
        // Unity's == makes a destroyed popup compare equal to null, so FirstOrDefault returns null
        // once it is gone.
        Assert.Null(UnityEngine.Object.FindObjectsOfType<GunCongratulationController>().FirstOrDefault(c => c == replay));
        Assert.NotNull(bar.m_PrefabParent.GetComponentInChildren<GunFormationUIController>());
        Assert.Equal(UITypes.UIT_GunFormation, Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex);
    }
}
