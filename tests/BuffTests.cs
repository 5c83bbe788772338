/*
 * Checks buffs given through DelegetManager.DoAddBuffToMonster and DoAddBuffToGun against a
 * monster and the gun in slot 1, all set up by Chief. Chief builds wave 100108, adds gun 10006 and
 * waits up to one second for two monsters. It then clears m_HasEngery so that only buffs change
 * hp, and returns the middle-path monster moved to x 0. Buff durations run on wall-clock time, so
 * tests sleep the thread before stepping to let a buff end.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Buffs on monsters and guns.</summary>
public class BuffTests
{
    /// <summary>Wave 100108 with gun 10006 in slot 1; returns its Orc Chief (80 hp), moved on screen.</summary>
    static MonsterController Chief(out BattleScene s)
    {
        TestGame.Reset();
        Singleton<GlobalVariableManager>.Instance.m_StopWorking = 0;
        BattleScene.PassGuides();
        Singleton<PlayerManager>.Instance.LastPassWaveID = 100107;
        s = BattleScene.Build();
        Singleton<PlayerManager>.Instance.AddItem(10006, 1);
        // The lambda below uses a local copy because C# does not let a lambda capture an out
        // parameter.
        BattleScene scene = s;
        // The assert fails if the two monsters have not spawned within one second.
        Assert.True(EngineHost.RunUntil(() => scene.Monsters.Count == 2, 1f));
        Singleton<GlobalVariableManager>.Instance.m_HasEngery = false;   // the gun holds fire
        MonsterController mc = s.Monsters.Find(m => m.PathType == MonsterPathTypes.MPT_MiddlePath);
        mc.transform.localPosition = new Vector3(0, mc.transform.localPosition.y, 0);
        return mc;
    }

    [Fact]
    public void BuffsStunAMonsterAndStrengthenAGunAndTheStunEndsAfterItsDuring()
    {
        BattleScene s;
        MonsterController mc = Chief(out s);
        GunModel gun = s.Slots[0].GetGun();
        int attack = gun.Attack, rate = gun.AttackRate;
        EngineHost.Step();
        Assert.True(mc.CanMove());

        DelegetManager.DoAddBuffToMonster(143, MonsterSkillAttackAreaTypes.MSAAT_All, 0);  // stun 1 s, 5% hp
        DelegetManager.DoAddBuffToMonster(13, MonsterSkillAttackAreaTypes.MSAAT_All, 0);   // double drop
        DelegetManager.DoAddBuffToGun(12, 0);      // attack +20
        DelegetManager.DoAddBuffToGun(121, 1);     // attack rate -100 ms, slot 1 only
        DelegetManager.DoAddBuffToGun(131, 2);     // slot 2 has no gun: nothing
        Assert.False(mc.CanMove());
        // The stun's 5% of 80 hp is 4, which leaves 76/80. The Hp checks compare to 3 decimal
        // places.
        Assert.Equal(76f / 80f, BattleScene.Hp(mc), 3);
        Assert.Equal(2, mc.DoubleDrop);
        Assert.Equal(attack + 20, gun.Attack);
        Assert.Equal(rate - 100, gun.AttackRate);

        System.Threading.Thread.Sleep(1600);       // buff time is wall-clock time
        EngineHost.Step();
        Assert.True(mc.CanMove());
        // Double drop stays at 2 after the stun has ended.
        Assert.Equal(2, mc.DoubleDrop);
    }

    [Fact]
    public void DamageOverTimeTicksEachSecondAndStopsWhenTheBuffEnds()
    {
        BattleScene s;
        MonsterController mc = Chief(out s);
        DelegetManager.DoAddBuffToMonster(142, MonsterSkillAttackAreaTypes.MSAAT_All, 0);  // burn 3 a second, 3 s
        // The burn takes 3 at once (77), then ticks twice in 2.1 s, reaching 71. After the 3 s
        // buff has run out, more frames take nothing.
        Assert.Equal(77f / 80f, BattleScene.Hp(mc), 3);
        EngineHost.Run(2.1f);
        Assert.Equal(71f / 80f, BattleScene.Hp(mc), 3);

        System.Threading.Thread.Sleep(3600);
        EngineHost.Run(2.1f);
        Assert.Equal(71f / 80f, BattleScene.Hp(mc), 3);
    }

    [Fact]
    public void ABuffOfTheSameTypeReplacesTheOldOneAndTheSameBuffOnlyRestartsIt()
    {
        BattleScene s;
        Chief(out s);
        GunModel gun = s.Slots[0].GetGun();
        int attack = gun.Attack;
        DelegetManager.DoAddBuffToGun(12, 0);
        // Giving the same buff twice adds only 20; buff 101 of the same type then replaces it.
        DelegetManager.DoAddBuffToGun(12, 0);
        Assert.Equal(attack + 20, gun.Attack);
        DelegetManager.DoAddBuffToGun(101, 0);     // attack +5 replaces +20
        Assert.Equal(attack + 5, gun.Attack);
    }

    [Fact]
    public void AnElementRateBuffGivenAgainOnlyRestarts()
    {
        BattleScene s;
        Chief(out s);
        GunModel gun = s.Slots[0].GetGun();
        gun.AddBuffs(new[] { 142 });              // the gun's burn element (as a train stone gives it)
        int rate = gun.ElementRateValue;
        DelegetManager.DoAddBuffToGun(152, 1);     // burn rate +3000
        DelegetManager.DoAddBuffToGun(152, 1);
        // The rate buff given twice adds 3000 once.
        Assert.Equal(rate + 3000, gun.ElementRateValue);
    }
}
