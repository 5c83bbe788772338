using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Monster skills (triggers, cast bar, effects) and buildings.</summary>
public class MonsterSkillTests
{
    static GlobalVariableManager Vars { get { return Singleton<GlobalVariableManager>.Instance; } }

    /// <summary>The battle scene on the wave after lastPassWaveID, with every guide passed and no gun.</summary>
    static BattleScene Battle(int lastPassWaveID)
    {
        TestGame.Reset();
        Vars.m_StopWorking = 0;
        Vars.m_MonsterSkillNumber = 0;
        BattleScene.PassGuides();
        Singleton<PlayerManager>.Instance.LastPassWaveID = lastPassWaveID;
        return BattleScene.Build();
    }

    [Fact]
    public void ATimedSkillCastsItsBarThenShieldsTheMonsterUntilItsNumberIsCalled()
    {
        BattleScene s = Battle(100105);            // wave 100106: Orc Guard shields every 5 s on screen
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<MonsterSkillTimeBarController>() != null, 20f));
        MonsterController guard = Object.FindObjectOfType<MonsterSkillTimeBarController>().GetComponentInParent<MonsterController>();
        Assert.False(guard.CanMove());             // it stands while casting

        Assert.True(EngineHost.RunUntil(() => Vars.m_MonsterSkillNumber > 0, 5f));
        Assert.Null(Object.FindObjectOfType<MonsterSkillTimeBarController>());
        float hp = BattleScene.Hp(guard);
        guard.Hurt_Normal(10);
        Assert.Equal(hp, BattleScene.Hp(guard));   // shielded

        DelegetManager.DoCancelMonsterSkill(Vars.m_MonsterSkillNumber);
        Assert.Equal(0, Vars.m_MonsterSkillNumber);
        guard.Hurt_Normal(10);
        Assert.True(BattleScene.Hp(guard) < hp);
    }

    [Fact]
    public void HealAndHurtReachOnlyTheMonstersTheirAreaNames()
    {
        BattleScene s = Battle(100101);            // wave 100102: a slime (10 hp) on lanes 1 and 3
        Assert.True(EngineHost.RunUntil(() => s.Monsters.Count == 2, 3f));
        MonsterController a = s.Monsters[0], b = s.Monsters[1];

        DelegetManager.DoMonsterHurt(202, MonsterSkillAttackAreaTypes.MSAAT_Other, a.MonsterIndex);   // 10% hp
        Assert.Equal(1f, BattleScene.Hp(a));
        Assert.Equal(0.9f, BattleScene.Hp(b), 3);
        DelegetManager.DoMonsterTreatment(201, MonsterSkillAttackAreaTypes.MSAAT_Self, a.MonsterIndex);
        Assert.Equal(0.9f, BattleScene.Hp(b), 3);
        DelegetManager.DoMonsterTreatment(201, MonsterSkillAttackAreaTypes.MSAAT_All, 0);
        Assert.Equal(1f, BattleScene.Hp(b));       // healing stops at full hp
    }

    [Fact]
    public void ADestroyedGunComesBackAfterItsTimeOrAtOnceWhenRepaired()
    {
        BattleScene s = Battle(100101);
        Singleton<PlayerManager>.Instance.AddItem(10006, 1);
        EngineHost.Step();
        AttackController slot = s.Slots[0];
        Assert.Equal(CannonStates.CS_Active, slot.State);

        DelegetManager.DoMonsterDestroyCannon(1, 3, Vector3.zero);
        EngineHost.Run(0.6f);
        Assert.Equal(CannonStates.CS_Destroy, slot.State);
        EngineHost.Run(3f);
        Assert.Equal(CannonStates.CS_Active, slot.State);

        DelegetManager.DoMonsterDestroyCannon(1, 30, Vector3.zero);
        EngineHost.Run(0.6f);
        slot.OnGunClick();                         // repair for 5 diamonds
        Object.FindObjectOfType<MessageBoxController>().m_RightBtn.onClick.Invoke();
        Assert.Equal(CannonStates.CS_Active, slot.State);
        Assert.DoesNotContain(10006, Vars.m_DestroyGun);
    }

    /// <summary>Makes drop group `group` (a monster's skill set) give only `skill`.</summary>
    static void OnlySkill(int group, int skill)
    {
        GData groups = DataManager.DropGroupDB;
        object[] line = groups.GetDataLineByID(group).m_Line;
        line[groups.GetFieldByName("IdGroup")] = skill.ToString();
        line[groups.GetFieldByName("RateGroup")] = "10000";
    }

    /// <summary>The battle's 2048 board, every tile `number` (set before the board starts on the first frame).</summary>
    static GridCellController[] Board(BattleScene s, int number)
    {
        var saved = Singleton<PlayerManager>.Instance.GridList;
        saved.Clear();
        for (int i = 0; i < 16; i++)
        {
            var model = new GridModel();
            model.SetData(number, i, 0, 0, false, 0);
            saved.Add(model);
        }
        return s.Grids.m_GridCells;
    }

    [Fact]
    public void TheBossesBoardAttacksClearLockAndChangeTiles()
    {
        BattleScene s = BattleScene.Begin(100109);     // wave 100110: the Slime King casts from group 620 every 8 s
        GridCellController[] cells = Board(s, 16);
        Func<Func<GridCellController, bool>, GridCellController[]> where = f => cells.Where(f).ToArray();
        Action<int> castThenPick = next =>           // the cast bar shows the skill picked; then pick the next one
        {
            Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<MonsterSkillTimeBarController>() != null, 30f));
            OnlySkill(620, next);
        };
        OnlySkill(620, 2);

        castThenPick(3);                              // MST_ClearAttack: 2 tiles (DropNumber 9002) cleared
        Assert.True(EngineHost.RunUntil(() => where(c => c.IsBlank).Length == 2, 6f));

        castThenPick(4);                              // MST_IceAttack: 2 tiles locked for UnlockTime 5 s
        Assert.True(EngineHost.RunUntil(() => where(c => c.IsLock).Length == 2, 6f));
        Assert.All(where(c => c.IsLock), c =>
        {
            Assert.Equal((int)GunUnlockTypes.GULT_IceLock, c.LockType);
            Assert.Equal(5, c.LockTime);
            Assert.Equal(16, c.LockNumber);
            Assert.True(c.CellNumber > 100000);
        });

        castThenPick(5);                              // MST_WoodAttack: 2 more tiles, wood locks
        Assert.True(EngineHost.RunUntil(() => where(c => c.LockType == (int)GunUnlockTypes.GULT_WoodLock).Length == 2, 6f));
        Assert.All(where(c => c.LockType == (int)GunUnlockTypes.GULT_WoodLock), c => Assert.Equal(5, c.LockTime));

        castThenPick(5);                              // MST_ChangeAttack: 2 tiles become 2, 4 or 8 (group 9101)
        Assert.True(EngineHost.RunUntil(() => where(c => c.CellNumber == 2 || c.CellNumber == 4 || c.CellNumber == 8).Length == 2, 6f));
    }

    [Fact]
    public void AreaTimeAndHpTriggersSummonHideAndSpeedUp()
    {
        BattleScene s = BattleScene.Begin(100205);    // wave 100206: the Shaman summons 2 slimes past x 0 on its first lap
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<MonsterSkillTimeBarController>() != null, 30f));
        MonsterController shaman = Object.FindObjectOfType<MonsterSkillTimeBarController>().GetComponentInParent<MonsterController>();
        Assert.InRange(shaman.GetMonsterHitPos().x, 0f, 20f);
        int before = s.Monsters.Count;
        Assert.True(EngineHost.RunUntil(() => s.Monsters.Count == before + 2, 5f));
        MonsterController up = s.Monsters[before], down = s.Monsters[before + 1];   // MSBO_Up, MSBO_Down
        Assert.Equal(MonsterPathTypes.MPT_UpPath, up.PathType);
        Assert.Equal(MonsterPathTypes.MPT_DownPath, down.PathType);
        Assert.Equal(new Vector3(shaman.transform.localPosition.x, 400, 0), up.transform.localPosition);
        Assert.Equal(new Vector3(shaman.transform.localPosition.x, 260, 0), down.transform.localPosition);

        s = BattleScene.Begin(100207);                // wave 100208: the Assassin hides 3 s every 4 s, speeds up under 50% hp
        MonsterController assassin = null;
        Assert.True(EngineHost.RunUntil(() => (assassin = s.Monsters.FirstOrDefault(m => m.PathType == MonsterPathTypes.MPT_MiddlePath)) != null
            && !assassin.IsVisiable(), 15f));
        Assert.False(assassin.m_MonsterAnimation.gameObject.activeSelf);
        assassin.Hurt_Normal(50);                     // a hidden monster takes no damage
        Assert.False(assassin.m_HpBar.gameObject.activeSelf);
        Assert.True(EngineHost.RunUntil(() => assassin.IsVisiable(), 3.5f));
        Assert.Equal(1f, BattleScene.Hp(assassin));

        assassin.Hurt_Normal(50);                     // 40 of 90 hp: the hp trigger casts MST_SpeedUp (buff 203, -30%)
        Assert.True(EngineHost.RunUntil(() => assassin.m_MonsterAnimation.AnimationName == "skill", 1f));
        Assert.True(EngineHost.RunUntil(() => assassin.m_MonsterAnimation.AnimationName != "skill", 2f));
        float x = assassin.transform.localPosition.x;
        EngineHost.Run(1f);
        Assert.InRange(assassin.transform.localPosition.x - x, 56f, 61f);   // 45 px/s + 30%
    }

    [Fact]
    public void AMonsterStunnedWhileItsSkillPlaysWalksAndCastsAgainOnceTheStunEnds()
    {
        BattleScene s = BattleScene.Begin(100207);    // wave 100208: the Assassin hides 3 s every 4 s
        MonsterController assassin = null;
        Assert.True(EngineHost.RunUntil(() => (assassin = s.Monsters.FirstOrDefault(m => m.PathType == MonsterPathTypes.MPT_MiddlePath)) != null
            && assassin.m_MonsterAnimation.AnimationName == "skill", 15f));
        DelegetManager.DoAddBuffToMonster(143, MonsterSkillAttackAreaTypes.MSAAT_Self, assassin.MonsterIndex);   // stun 1 s
        EngineHost.Run(1.2f);                         // the skill ends while stunned: it does not hide
        Assert.True(assassin.IsVisiable());
        System.Threading.Thread.Sleep(1600);          // buff time is wall-clock time
        EngineHost.Step();
        Assert.True(assassin.CanMove());
        Assert.True(EngineHost.RunUntil(() => !assassin.IsVisiable(), 5f));   // its next timed cast
    }

    [Fact]
    public void AMonsterClearedWhileHiddenStaysDead()
    {
        BattleScene s = BattleScene.Begin(100207);    // wave 100208: the Assassin hides 3 s every 4 s
        MonsterController assassin = null;
        Assert.True(EngineHost.RunUntil(() => (assassin = s.Monsters.FirstOrDefault(m => m.PathType == MonsterPathTypes.MPT_MiddlePath)) != null
            && !assassin.IsVisiable(), 15f));
        DelegetManager.DoExitBattle(true);            // leaving the battle clears its monsters
        EngineHost.Run(3.5f);
        Assert.True(assassin.IsDead());
        Assert.False(assassin.m_MonsterAnimation.gameObject.activeSelf);
        Assert.False(assassin.m_HpBar.gameObject.activeSelf);
    }

    [Fact]
    public void TheBuilderRaisesAndUpgradesATowerAndTrapsHurtMonstersInTheirArea()
    {
        BattleScene s = BattleScene.Begin(100204);    // wave 100205: the Builder casts BuildingUpdate (tower 1) past x 100
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<BuildingController>() != null, 40f));
        BuildingController tower = Object.FindObjectOfType<BuildingController>();
        Assert.Equal(new Vector3(250, 340, 0), tower.transform.localPosition);
        Assert.Equal("tower_idle", tower.m_BuildingAnimation.AnimationName);
        EngineHost.Step();
        Assert.Empty(s.Monsters);                     // PassBuilding "1" stands: the wave is lost
        DelegetManager.DoBuildingCreate(1);           // the Builder's next cast: tower 1 becomes tower 2
        Assert.Single(Object.FindObjectsOfType<BuildingController>());
        Assert.Equal("tower2_idle", tower.m_BuildingAnimation.AnimationName);

        // Wave 100103: spike trap 3 (120x60 around (0,340)) hurts the bat on the middle lane only. The
        // normal monsters' hit point is put 10 px above their feet, where the traps' table places them.
        s = BattleScene.Begin(100102);
        var prefab = (GameObject)Resources.Load("Prefabs/Monster/MonsterPrefab1");
        prefab.transform.Find("Anim").GetComponent<SkeletonAnimation>().skeletonDataAsset.GetSkeletonData(false).AddBone("beigongji_xiao", 0, 0.1f);
        Assert.True(EngineHost.RunUntil(() => s.Monsters.Count == 3, 2f));
        MonsterController[] lanes = s.Monsters.ToArray();
        Assert.True(EngineHost.RunUntil(() => lanes.All(m => m == null || m.GetMonsterHitPos().x > 100), 20f));
        Assert.All(lanes, m => Assert.Equal(m.PathType == MonsterPathTypes.MPT_MiddlePath, m == null || BattleScene.Hp(m) < 1f));

        // The Mine Layer's trap bullet lands on the slimes' lane (y 330), becomes trap 4 there, and hurts a slime.
        s = BattleScene.Begin(100100, 10009);
        Assert.True(EngineHost.RunUntil(() => s.Battle.m_BuildList.GetComponentInChildren<BuildingController>() != null, 15f));
        Assert.Equal(330f, s.Battle.m_BuildList.GetComponentInChildren<BuildingController>().transform.localPosition.y);
        Assert.True(EngineHost.RunUntil(() => s.Monsters.Count < 2 || s.Monsters.Any(m => BattleScene.Hp(m) < 1f), 10f));
    }

    [Fact]
    public void CallingACastBarsNumberKeepsTheShieldNumberOfTheBoss()
    {
        BattleScene s = BattleScene.Begin(100109);     // wave 100110: the Slime King casts from group 620
        OnlySkill(620, 1);                             // MST_Invincible: a shield with a number from group 9100
        OnlySkill(9100, 16);
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<MonsterSkillTimeBarController>() != null, 30f));
        OnlySkill(620, 2);                             // next, a cast bar that its own number cancels
        Assert.True(EngineHost.RunUntil(() => Vars.m_MonsterSkillNumber == 16, 10f));
        OnlySkill(9100, 32);
        Assert.True(EngineHost.RunUntil(() => Vars.m_MonsterSkillNumber == 32, 30f));

        DelegetManager.DoCancelMonsterSkill(32);       // the cast is called off; the shield's number stands again
        EngineHost.Run(0.5f);
        Assert.Null(Object.FindObjectOfType<MonsterSkillTimeBarController>());
        Assert.Equal(16, Vars.m_MonsterSkillNumber);
    }
}
