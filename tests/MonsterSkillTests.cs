using UnityEngine;
using Xunit;

/// <summary>J26: monster skills (triggers, cast bar, effects) and buildings.</summary>
public class MonsterSkillTests
{
    static GlobalVariableManager Vars { get { return Singleton<GlobalVariableManager>.Instance; } }

    /// <summary>The battle scene on the wave after waveID, with every guide passed and no gun.</summary>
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
}
