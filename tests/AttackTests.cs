using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Guns attacking, and monsters dying and dropping, on the battle scene of BattleScene.</summary>
public class AttackTests
{
    static PlayerManager Player { get { return Singleton<PlayerManager>.Instance; } }

    static long Gold { get { return long.Parse(Player.Gold); } }

    [Fact]
    public void GunFiresOnItsFireEvent_TheBulletHitLowersHp()
    {
        BattleScene s = BattleScene.Begin(100103, 10006);   // 100104: bats (15 HP); pistol, ST_Normal
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<BulletController>() != null, 10f));
        Assert.Contains(s.Monsters, m => m.IsInScreen());     // fires only once a target is on screen
        Assert.True(EngineHost.RunUntil(() => s.Monsters.Any(m => BattleScene.Hp(m) < 1f), 10f));

        // Without the "fire" event in the shoot animation the gun animates but never shoots.
        BattleScene t = BattleScene.Begin(100103, 10006);
        Spine.Animation shoot = t.Slots[0].m_GunParent.GetComponentInChildren<SkeletonAnimation>()
            .skeletonDataAsset.GetSkeletonData(false).FindAnimation("shoot");
        shoot.Events.Clear();
        EngineHost.Run(8f);
        Assert.Null(Object.FindObjectOfType<BulletController>());
        Assert.All(t.Monsters, m => Assert.Equal(1f, BattleScene.Hp(m)));
    }

    [Fact]
    public void GunPicksTheNearestMonsterOnScreen()
    {
        BattleScene s = BattleScene.Begin(100101);   // 100102: slime on Path1 (0 ms) and on Path3 (1000 ms)
        EngineHost.Run(4f);                             // both on screen; the Path1 one came first
        Assert.All(s.Monsters, m => Assert.True(m.IsInScreen()));
        Player.AddItem(10003, 1);                       // one-target gun in slot 1, below the lanes
        Assert.True(EngineHost.RunUntil(() => s.Monsters.Any(m => BattleScene.Hp(m) < 1f), 5f));
        Assert.Equal(MonsterPathTypes.MPT_DownPath, s.Monsters.Single(m => BattleScene.Hp(m) < 1f).PathType);
    }

    [Theory]
    [InlineData(10001)] // diffuse
    [InlineData(10002)] // hidden, all
    [InlineData(10004)] // stone curve
    [InlineData(10005)] // spear curve
    [InlineData(10007)] // axe curve
    [InlineData(10008)] // lightning chain
    [InlineData(10009)] // trap
    [InlineData(10010)] // missile
    public void EachShootTypeHitsAMonster(int gunID)
    {
        BattleScene s = BattleScene.Begin(100103, gunID);
        Assert.True(EngineHost.RunUntil(() => s.Monsters.Any(m => BattleScene.Hp(m) < 1f), 15f));
    }

    [Fact]
    public void ABulletCritsWhenItsGunRolledACrit()
    {
        BattleScene s = BattleScene.Begin(100103, 10006);   // 100104: three bats (15 HP); pistol, attack 10
        EngineHost.Step();
        s.Slots[0].GetGun().SetAddCritRate(10000);            // every shot crits: 20 damage, one hit a bat
        int kills = Player.GetTodayConditionNum(AchieveCompleteTypes.AT_KillMonsterCount, 0);
        bool wounded = false;
        Assert.True(EngineHost.RunUntil(() =>
        {
            wounded |= s.Monsters.Any(m => BattleScene.Hp(m) > 0f && BattleScene.Hp(m) < 1f);
            return Player.GetTodayConditionNum(AchieveCompleteTypes.AT_KillMonsterCount, 0) == kills + 3;
        }, 20f));
        Assert.False(wounded);
    }

    [Fact]
    public void BoomSplashesTheMonsterBehind()
    {
        // 100104 Path1 "100102;100102": two bats 80 apart; the missile's splash radius is 100.
        BattleScene s = BattleScene.Begin(100103, 10010);
        EngineHost.Run(0.5f);
        List<MonsterController> lane = s.Monsters.Where(m => m.PathType == MonsterPathTypes.MPT_UpPath).ToList();
        Assert.Equal(2, lane.Count);
        Assert.True(EngineHost.RunUntil(() => lane.Any(m => BattleScene.Hp(m) < 1f), 15f));
        Assert.All(lane, m => Assert.True(BattleScene.Hp(m) < 1f));
    }

    [Fact]
    public void RepairingADestroyedGunCostsDiamondsNotGold()
    {
        BattleScene s = BattleScene.Begin(100101, 10006);
        EngineHost.Step();
        DelegetManager.DoMonsterDestroyCannon(1, 10, Vector3.zero);   // as MST_DestroyCannon does
        EngineHost.Run(1f);
        Assert.Equal(CannonStates.CS_Destroy, s.Slots[0].State);

        // Short of the 5 diamonds, the repair is refused.
        PlayerPrefs.SetInt("PlayerDiamond", 4);
        Player.Init();
        s.Slots[0].OnGunClick();
        Object.FindObjectOfType<MessageBoxController>().m_RightBtn.onClick.Invoke();
        Assert.Equal(CannonStates.CS_Destroy, s.Slots[0].State);
        Assert.Equal(4, Player.Diamond);

        Player.AddDiamond(6);
        long gold = Gold;
        s.Slots[0].OnGunClick();
        Object.FindObjectOfType<MessageBoxController>().m_RightBtn.onClick.Invoke();
        Assert.Equal(CannonStates.CS_Active, s.Slots[0].State);
        Assert.Equal(gold, Gold);
        Assert.Equal(5, Player.Diamond);
    }

    [Fact]
    public void KilledMonstersDropGoldAndParts_AngerAndKillCountersRise()
    {
        // 100108: slime, Orc Chief (drops "1;2": 40 gold and a part, AddAnger 100), slime (10 gold each).
        BattleScene s = BattleScene.Begin(100107, 10002, 10003, 10006);
        var anger = new List<int>();
        DelegetManager.OnAddAnger onAnger = n => anger.Add(n);
        Singleton<DelegetManager>.Instance.AddAnger += onAnger;
        long gold = Gold;
        int kills = Player.GetTodayConditionNum(AchieveCompleteTypes.AT_KillMonsterCount, 0);
        try
        {
            Assert.True(EngineHost.RunUntil(() => Player.LastPassWaveID == 100108, 60f));
            Assert.True(EngineHost.RunUntil(() => Gold - gold == 60, 3f));
            Assert.True(Player.GetLevelMaterialCount(30001) + Player.GetLevelMaterialCount(30002) >= 1);
            Assert.Equal(kills + 3, Player.GetTodayConditionNum(AchieveCompleteTypes.AT_KillMonsterCount, 0));
            Assert.Contains(100, anger);
        }
        finally
        {
            Singleton<DelegetManager>.Instance.AddAnger -= onAnger;
        }
    }

    [Fact]
    public void ADropHopsALittleAboveWhereItLeavesTheMonster()
    {
        BattleScene s = BattleScene.Begin(100103, 10006);
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<DropItemController>() != null, 15f));
        Transform drop = Object.FindObjectOfType<DropItemController>().transform;
        float start = drop.localPosition.y, top = start;
        for (int i = 0; i < 18; i++)
        {
            EngineHost.Step();
            top = Mathf.Max(top, drop.localPosition.y);
        }
        Assert.True(top - start < 60f, "the hop rose " + (top - start));   // a 40..59 hop, whatever the height
    }

    [Fact]
    public void ALightningBoltWhoseTargetIsGoneEnds()
    {
        BattleScene s = BattleScene.Begin(100103, 10008);
        Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<LightningController>() != null, 15f));
        DelegetManager.DoClearMonster(true);            // as a lost wave does: every monster on the field is removed at once
        Singleton<GlobalVariableManager>.Instance.m_HasEngery = false;   // and the gun fires no new bolt
        EngineHost.Run(1f);
        Assert.Null(Object.FindObjectOfType<LightningController>());
    }

    [Fact]
    public void OnlyTheShotCompletesAFireAction()
    {
        BattleScene s = BattleScene.Begin(100103, 10006);
        var completed = new List<int>();
        DelegetManager.OnFireActionComplete onComplete = id => completed.Add(id);
        Singleton<DelegetManager>.Instance.FireActionComplete += onComplete;
        try
        {
            EngineHost.Step();
            Singleton<GlobalVariableManager>.Instance.m_HasEngery = false;   // the gun idles and holds fire
            EngineHost.Run(4f);
            Assert.Empty(completed);
            Singleton<GlobalVariableManager>.Instance.m_HasEngery = true;
            Assert.True(EngineHost.RunUntil(() => completed.Contains(10006), 10f));
        }
        finally
        {
            Singleton<DelegetManager>.Instance.FireActionComplete -= onComplete;
        }
    }
}
