/*
 * Exercises the anger meter, manual gun skills, the devil reward and the guide chain. Scenes are
 * built through BattleScene and HostScenes, and time is moved on with EngineHost.Step, Run and
 * RunUntil. Every test begins with TestGame.Reset and sets GlobalVariableManager.m_StopWorking to
 * 0. Random outcomes are forced with NextRoll before the call that rolls. Guide tests check that
 * each guide's controller appears through FindObjectOfType and that PlayerManager.IsPassGuideID
 * turns true once the guide is done.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Anger, the manual skill and the devil; the tutorial guide.</summary>
public class AngerGuideTests
{
    static PlayerManager Player { get { return Singleton<PlayerManager>.Instance; } }

    /// <summary>The scenes' guide controller as the start builds it, with a prefab for every guide type.</summary>
    static GuideController Guides()
    {
        // Prefabs are registered first, because Guides builds the controller from them.
        HostScenes.RegisterPrefabs();
        Transform root = new GameObject("GuideLayer").transform;
        return HostScenes.Guides(root, root);
    }

    /// <summary>The battle scene with gun 10006 (given manual skill 2: attack +20, 10 s) in slot 1.</summary>
    static AttackController AngerScene(int anger)
    {
        TestGame.Reset();
        Singleton<GlobalVariableManager>.Instance.m_StopWorking = 0;
        BattleScene.PassGuides();
        Player.PlayerAnger = anger;
        BattleScene s = BattleScene.Build();
        Player.AddItem(10006, 1);
        EngineHost.Step();
        // The skill is set only after the frame above, on the gun model that slot 1 then holds.
        s.Slots[0].GetGun().ManualSkillID = 2;
        return s.Slots[0];
    }

    [Fact]
    public void FullAngerLetsATapOnAGunUseItsManualSkillWhoseIconCoolsDownOverTheBuffTime()
    {
        // Starting at 3900 and gaining 40 a second, anger reaches 4028 after the 3.2 s run below.
        // So full anger is reached during that run but not at the start.
        AttackController gun = AngerScene(3900);
        int attack = gun.GetGun().Attack;
        EngineHost.Step();
        gun.OnGunClick();                          // not full yet: only the attack area
        Assert.Equal(attack, gun.GetGun().Attack);

        EngineHost.Run(3.2f);                      // +40 a second
        Assert.True(Singleton<GlobalVariableManager>.Instance.m_IsFullAnger);
        gun.OnGunClick();
        // A tap at full anger uses the skill, adding 20 attack, and spends all the anger, which
        // clears the full flag.
        Assert.Equal(attack + 20, gun.GetGun().Attack);
        Assert.Equal(0, Player.PlayerAnger);
        Assert.False(Singleton<GlobalVariableManager>.Instance.m_IsFullAnger);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ManualSkillCDController>());
        // The cooldown icon is still there at 9 s and gone at 11 s, which brackets the skill's 10
        // s buff.
        EngineHost.Run(9f);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<ManualSkillCDController>());
        EngineHost.Run(2f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<ManualSkillCDController>());
    }

    /// <summary>Seeds Random so that its next Range(1, 10000) falls in [lo, hi].</summary>
    static void NextRoll(int lo, int hi)
    {
        // Seeds are tried in order 0, 1, 2 and so on with no upper limit. The integer Range
        // excludes its top value, so rolls run from 1 to 9999.
        for (int seed = 0; ; seed++)
        {
            UnityEngine.Random.InitState(seed);
            int roll = UnityEngine.Random.Range(1, 10000);
            // The generator is seeded again because drawing the trial roll moved it on; the next
            // Range call then repeats the roll just found.
            if (roll >= lo && roll <= hi) { UnityEngine.Random.InitState(seed); return; }
        }
    }

    static void ClickMessageBox()
    {
        // Presses the centre button of the first message box found, then runs one frame.
        UnityEngine.Object.FindObjectOfType<MessageBoxController>().m_CenterBtn.onClick.Invoke();
        EngineHost.Step();
    }

    [Fact]
    public void AfterWave100105TheDevilComesEvery180SecondsAndGivesGoldABuffOrDiamonds()
    {
        TestGame.Reset();
        Singleton<GlobalVariableManager>.Instance.m_StopWorking = 0;
        BattleScene.PassGuides();
        Player.LastPassWaveID = 100105;
        BattleScene s = BattleScene.Build();
        // No devil has come by 179 s, but one has by 181 s, which brackets the 180 s period.
        EngineHost.Run(179f, 0.25f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<DevilAwardController>());
        EngineHost.Run(2f, 0.25f);
        DevilAwardController devil = UnityEngine.Object.FindObjectOfType<DevilAwardController>();
        Assert.NotNull(devil);

        string gold = Player.Gold;                 // DAT_Gold: 60 s of wave 100105's 5 gold a second
        // A roll in 1 to 4000 picks the gold award, and the gold added is 60 × 5 = 300.
        NextRoll(1, 4000);
        devil.CatchDevil();
        ClickMessageBox();
        Assert.Equal(Utils.StringAdd(gold, "300"), Player.Gold);

        MonsterController mc = s.Monsters[0];      // DAT_Skill: manual skill 3, double drop on monsters
        // The monster is moved to x 0, keeping its height.
        mc.transform.localPosition = new Vector3(0, mc.transform.localPosition.y, 0);
        NextRoll(4001, 7000);
        // A second devil is made straight from the battle's prefab instead of waiting another 180
        // s.
        Utils.CreatePrefab(s.Battle.m_DevilPrefab, s.Battle.transform).GetComponent<DevilAwardController>().CatchDevil();
        ClickMessageBox();
        Assert.Equal(2, mc.DoubleDrop);

        int diamonds = 0;                          // DAT_Diamond
        // Counts DiamondUpdate events. The handler is removed before the assert so the singleton
        // does not keep calling it later.
        DelegetManager.OnDiamondUpdate count = () => diamonds++;
        Singleton<DelegetManager>.Instance.DiamondUpdate += count;
        NextRoll(7001, 9999);
        Utils.CreatePrefab(s.Battle.m_DevilPrefab, s.Battle.transform).GetComponent<DevilAwardController>().CatchDevil();
        Singleton<DelegetManager>.Instance.DiamondUpdate -= count;
        Assert.Equal(1, diamonds);
    }

    [Fact]
    public void MapSceneGuidesRunInTableOrderFromTheNamePromptAndFollowNextGuideID()
    {
        TestGame.Reset();
        Singleton<GlobalVariableManager>.Instance.m_StopWorking = 0;
        Guides();

        // Guide 4 is the first unpassed map-scene row: it asks for the name.
        DelegetManager.DoEnterMapScene();
        InputNameController input = UnityEngine.Object.FindObjectOfType<InputNameController>();
        Assert.NotNull(input);
        input.m_Input.text = "Ann";
        input.PressBtn();
        Assert.True(Player.IsPassGuideID(4));
        EngineHost.Step();

        // Next map visit: guide 1 (needs 4) is a story; once read it is saved and chains to guide 2.
        DelegetManager.DoEnterMapScene();
        GuideStoryController story = UnityEngine.Object.FindObjectOfType<GuideStoryController>();
        Assert.NotNull(story);
        story.BtnClick();
        // Guide 1 is saved only after this wait following the story click, and then guide 2's
        // click controller is open.
        EngineHost.Run(1.2f);
        Assert.True(Player.IsPassGuideID(1));
        GuideClickController click = UnityEngine.Object.FindObjectOfType<GuideClickController>();
        Assert.NotNull(click);

        // Clicking guide 2 passes it, closes its controller and leaves m_StopWorking at 0.
        click.BtnClick();
        EngineHost.Run(0.1f);
        Assert.True(Player.IsPassGuideID(2));
        Assert.Null(UnityEngine.Object.FindObjectOfType<GuideClickController>());
        Assert.Equal(0, Singleton<GlobalVariableManager>.Instance.m_StopWorking);
    }

    [Fact]
    public void EachGuideTypeOpensItsOwnController()
    {
        TestGame.Reset();
        Singleton<GlobalVariableManager>.Instance.m_StopWorking = 0;
        Guides();
        Player.LastPassWaveID = 100105;

        // Each call opens one guide and asserts that a controller of the given type exists.
        // Earlier guides are not closed, so this only checks that such a controller is present,
        // and the message names the guide and the type.
        Action<int, Type> shows = (id, type) =>
        {
            DelegetManager.DoGuidePopUp(id);
            Assert.True(UnityEngine.Object.FindObjectOfType(type) != null, "guide " + id + " shows no " + type.Name);
        };
        shows(2, typeof(GuideClickController));
        shows(30, typeof(GuideAvatarController));
        shows(21, typeof(GuideTouchController));
        shows(23, typeof(GuideDoubleController));
        shows(31, typeof(GuideImageController));
        shows(32, typeof(GuideBlankController));
        shows(1, typeof(GuideStoryController));
    }

    [Fact]
    public void ABlankGuideChainedToAnImageGuideLeavesSwipingOffUntilTheImageGuideEnds()
    {
        TestGame.Reset();
        Singleton<GlobalVariableManager>.Instance.m_StopWorking = 0;
        Guides();
        Player.LastPassWaveID = 100105;
        // Chains blank guide 32 to image guide 31 by rewriting NextGuideID in the loaded table
        // row.
        DataManager.GuideDB.GetDataLineByID(32).m_Line[DataManager.GuideDB.GetFieldByName("NextGuideID")] = 31;

        DelegetManager.DoGuidePopUp(32);
        // RunUntil gives the blank guide up to 10 s to close and returns false if it has not
        // closed by then.
        Assert.True(EngineHost.RunUntil(() => UnityEngine.Object.FindObjectOfType<GuideBlankController>() == null, 10f));
        GuideImageController image = UnityEngine.Object.FindObjectOfType<GuideImageController>();
        Assert.NotNull(image);
        // Swiping stays off while the chained image guide is open. It is back on only 2.1 s after
        // that guide is clicked.
        Assert.False(Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid);
        image.BtnClick();
        EngineHost.Run(2.1f);
        Assert.True(Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid);
    }

    [Fact]
    public void PassedWaveWithAnAnimationGuideHoldsTheBattleUntilTheGuideEnds()
    {
        TestGame.Reset();
        Singleton<GlobalVariableManager>.Instance.m_StopWorking = 0;
        Guides();
        int continued = 0;
        DelegetManager.OnContinueBattle count = () => continued++;
        Singleton<DelegetManager>.Instance.ContinueBattle += count;
        // The finally block removes the ContinueBattle handler even when an assert fails.
        try
        {
            Player.LastPassWaveID = 100101;     // guide 30: an avatar that talks
            DelegetManager.DoPassWave();
            // Straight after the wave is passed the battle is still held. After 1.5 s, guide 30 is
            // saved and the battle goes on once.
            Assert.Equal(0, continued);
            EngineHost.Run(1.5f);
            Assert.True(Player.IsPassGuideID(30));
            Assert.Equal(1, continued);

            Player.LastPassWaveID = 100102;     // no guide: the next wave goes on at once
            DelegetManager.DoPassWave();
            // With no guide on wave 100102, the count rises to 2 during the DoPassWave call
            // itself.
            Assert.Equal(2, continued);
        }
        finally { Singleton<DelegetManager>.Instance.ContinueBattle -= count; }
    }
}
