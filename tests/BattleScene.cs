// BattleScene: the battle scene (scene 1) built for tests, with only the objects and fields the
// battle scripts dereference (blank placeholders for art).
//
// API (kept stable; other test files use it):
//   BattleScene s = BattleScene.Begin(lastPassWaveID, gunIDs...); // TestGame.Reset, PassGuides, shared battle globals
//                                         // zeroed, LastPassWaveID set (0 keeps it), Build, then each gun given by AddItem
//   BattleScene s = BattleScene.Build();  // call after TestGame.Reset(). Clears earlier prefabs, registers
//                                         // "Prefabs/Monster/<Actor.PrefabName>" and "Prefabs/Cannon/<GunPipe.ActionName>",
//                                         // builds the scene and activates it (Awake/OnEnable run; Start on the first Step,
//                                         // where EnergyBarController.Start fires StartBattle -> BattleController.GameStart).
//   s.Root           canvas-like root (scale 0.01, tag "MainCvs"); monsters, bullets and slots live under it
//   s.Battle         BattleController        s.Energy   EnergyBarController     s.Emitter  EmitterController
//   s.Guide          GuideController (guide prefabs unset: assign s.Guide.m_Guide*Prefab before a guide shows)
//   s.Slots          AttackController[6], s.Slots[i].m_SlotIndex == i + 1 (each with a BufferController)
//   s.GuideParent    object tagged "Guide" (popups go there)     s.Gold  object named "Gold" (drops fly there)
//   s.Monsters       the battle's live monster list (BattleController.GetMonsterList())
//   BattleScene.Hp(mc)       the monster's HP bar value (CurHp / Hp, 0..1)
//   BattleScene.PassGuides() saves every Guide row as passed (PlayerManager.SaveGuide), so no guide pops up
//                            (on entering battle guide 21 shows otherwise, and it needs s.Guide.m_GuideTouchPrefab)
//   BattleScene.NewPrefab(name)        a registered prefab object (never awakes, not found); add components to it
//   BattleScene.Child(parent, name)    a child object
//   BattleScene.AddSkeleton(go, name)  SkeletonAnimation + MeshRenderer with a data asset of its own
//   BattleScene.Blank(name)            a blank Sprite
//   BattleScene.EffectPrefab()         prefab with EffectController (Spine effect) as the scripts use it
//   Build also registers "Prefabs/MessageBox" (MessageBoxController; click m_RightBtn / m_LeftBtn via onClick.Invoke())
// Guns are given through the game's own PlayerManager.AddItem(gunID, 1) (first free slot) after Build.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleScene
{
    public GameObject Root;
    public BattleController Battle;
    public EnergyBarController Energy;
    public EmitterController Emitter;
    public GuideController Guide;
    public AttackController[] Slots = new AttackController[6];
    public GameObject GuideParent;
    public GameObject Gold;

    public List<MonsterController> Monsters { get { return Battle.GetMonsterList(); } }

    static int s_PrefabCount;

    public static BattleScene Begin(int lastPassWaveID, params int[] gunIDs)
    {
        TestGame.Reset();
        PassGuides();
        GlobalVariableManager gv = Singleton<GlobalVariableManager>.Instance;
        gv.m_StopWorking = 0;
        gv.m_IsFullAnger = false;
        gv.m_MonsterSkillNumber = 0;
        gv.m_BossDrop.Clear();
        gv.m_DestroyGun.Clear();
        if (lastPassWaveID > 0) Singleton<PlayerManager>.Instance.LastPassWaveID = lastPassWaveID;
        BattleScene s = Build();
        foreach (int gun in gunIDs) Singleton<PlayerManager>.Instance.AddItem(gun, 1);
        return s;
    }

    public static BattleScene Build()
    {
        EngineHost.ClearPrefabs();
        RegisterMonsterPrefabs();
        RegisterCannonPrefabs();
        TestGame.RegisterMessageBox();

        var s = new BattleScene();
        s.Root = new GameObject("BattleCanvas");
        s.Root.SetActive(false);
        s.Root.tag = "MainCvs";
        s.Root.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        Transform root = s.Root.transform;

        s.GuideParent = Child(root, "GuideLayer");
        s.GuideParent.tag = "Guide";
        Child(root, "BulletWindow").tag = "BulletWindow";
        s.Gold = Child(root, "Gold");
        s.Gold.transform.localPosition = new Vector3(-250, 520, 0);

        GameObject effect = EffectPrefab();

        // Battle
        var battle = Child(root, "Battle").AddComponent<BattleController>();
        battle.m_WaveBossLeave = Child(battle.transform, "WaveBossLeave");
        battle.m_WaveBossFight = Child(battle.transform, "WaveBossFight");
        battle.m_WaveIcon = Child(battle.transform, "WaveIcon");
        battle.m_BossWaveIcon = Child(battle.transform, "BossWaveIcon");
        battle.m_MonsterPool = Child(root, "MonsterPool");
        battle.m_WaveCount = Child(battle.transform, "WaveCount").AddComponent<Text>();
        battle.m_Bg = Child(battle.transform, "Bg").AddComponent<RawImage>();
        battle.m_Bg.texture = new Texture2D(1, 1) { name = "none" };
        battle.m_BattleTime = Child(battle.transform, "BattleTime").AddComponent<Text>();
        battle.m_BuildList = Child(root, "BuildList").transform;
        battle.m_EffectPrefab = effect;
        battle.m_BuildingPrefab = BuildingPrefab();
        battle.m_DevilPrefab = DevilPrefab();
        battle.m_SummaryPrefab = SummaryPrefab();
        battle.m_LoseTipsPrefab = NewPrefab("LoseTips");
        battle.m_LoseTipsPrefab.AddComponent<LoseTipsController>();
        s.Battle = battle;

        // Anger bar (its Start starts the battle)
        var energy = Child(root, "EnergyBar").AddComponent<EnergyBarController>();
        energy.m_TxFirePrefab = NewPrefab("TxFire");
        energy.m_AngerNumber = Child(energy.transform, "AngerNumber").AddComponent<Text>();
        energy.m_AngerBar = Child(energy.transform, "AngerBar").AddComponent<Image>();
        energy.m_BoomEffect = NewPrefab("BoomEffect");
        energy.m_AddAngerEffect = NewPrefab("AddAngerEffect");
        energy.m_BuyEnergyPrefab = NewPrefab("BuyEnergy");
        s.Energy = energy;

        // Bullets
        var emitter = Child(root, "Emitter").AddComponent<EmitterController>();
        emitter.m_Battle = battle;
        emitter.m_Bullet = BulletPrefab<BulletController>("Bullet", true);
        emitter.m_CurveBullet = BulletPrefab<CurveBulletController>("CurveBullet", false);
        emitter.m_Missile = BulletPrefab<MissileController>("Missile", false);
        emitter.m_TrapBullet = BulletPrefab<TrapBulletController>("TrapBullet", false);
        emitter.m_Lightning = BulletPrefab<LightningController>("Lightning", false);
        emitter.m_Lightning.AddComponent<TrailRenderer>().time = 0.2f;
        s.Emitter = emitter;

        // Gun slots along the bottom
        GameObject angerEffect = NewPrefab("AngerEffect");
        GameObject skillEffect = NewPrefab("MonsterSkillEffect");
        GameObject destroyEffect = NewPrefab("DestroyEffect");
        for (int i = 0; i < 6; i++)
        {
            GameObject go = Child(root, "Slot" + (i + 1));
            go.transform.localPosition = new Vector3(-250 + i * 100, -400, 0);
            var a = go.AddComponent<AttackController>();
            go.AddComponent<BufferController>();
            a.m_SlotIndex = i + 1;
            a.m_SkillIcon = Child(go.transform, "SkillIcon").AddComponent<Image>();
            a.m_SkillIcon.sprite = Blank("skill");
            a.m_SkillSp = new Sprite[0];
            a.m_GunInfo = Child(go.transform, "GunInfo");
            a.m_GunLevel = Child(a.m_GunInfo.transform, "GunLevel").AddComponent<Text>();
            a.m_GunParent = Child(go.transform, "GunParent");
            a.m_LockParent = Child(go.transform, "LockParent");
            a.m_Arrow = Child(a.m_LockParent.transform, "Arrow");
            a.m_LockIcon = Child(go.transform, "LockIcon");
            a.m_Battle = battle;
            a.m_ParticleParent = Child(go.transform, "Particle");
            a.m_AngerEffectPrefab = angerEffect;
            a.m_MonsterSkillEffect = skillEffect;
            a.m_DestroyEffect = destroyEffect;
            a.m_DestroyClock = Child(go.transform, "DestroyClock");
            a.m_DestroyClockTime = Child(a.m_DestroyClock.transform, "Time").AddComponent<Text>();
            a.m_Stars = new GameObject[3];
            for (int k = 0; k < 3; k++) a.m_Stars[k] = Child(go.transform, "Star" + k);
            s.Slots[i] = a;
        }

        var guide = Child(root, "Guide").AddComponent<GuideController>();
        guide.m_GuideParent = s.GuideParent.transform;
        s.Guide = guide;

        s.Root.SetActive(true);
        return s;
    }

    public static void PassGuides()
    {
        for (int row = 0; row < DataManager.GuideDB.GetDataCount(); row++)
            Singleton<PlayerManager>.Instance.SaveGuide(DataManager.GuideDB.GetDataByNameByRow<int>(row, "ID"));
    }

    /// <summary>The monster's HP bar value: CurHp / Hp.</summary>
    public static float Hp(MonsterController mc)
    {
        return mc.m_HpBar.GetComponent<Slider>().value;
    }

    // ---------------- building blocks ----------------

    public static GameObject NewPrefab(string name)
    {
        var go = new GameObject(name);
        EngineHost.RegisterPrefab("BattleScene/" + name + "#" + (++s_PrefabCount), go);
        return go;
    }

    public static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    public static Sprite Blank(string name)
    {
        return new Sprite { name = name };
    }

    public static SkeletonAnimation AddSkeleton(GameObject go, string name)
    {
        var sa = go.AddComponent<SkeletonAnimation>();
        go.AddComponent<MeshRenderer>();
        sa.skeletonDataAsset = SkeletonDataAsset.CreateBlank(name);
        sa.Initialize(true);
        return sa;
    }

    public static GameObject EffectPrefab()
    {
        GameObject go = NewPrefab("Effect");
        var sa = AddSkeleton(go, "effect");
        go.AddComponent<EffectController>().m_EffectAnimation = sa;
        return go;
    }

    static Text AddText(Transform parent, string name)
    {
        return Child(parent, name).AddComponent<Text>();
    }

    static Image AddImage(Transform parent, string name)
    {
        var img = Child(parent, name).AddComponent<Image>();
        img.sprite = Blank(name);
        return img;
    }

    /// <summary>A monster prefab as BattleController.CreateMonster loads it: MonsterController with its
    /// box collider and buffs, a skeleton with the hit, hp-bar and collider bones of each size.</summary>
    static GameObject MonsterPrefab(string name, GameObject effect, GameObject skillTime, GameObject drop, GameObject hpEffect)
    {
        GameObject go = NewPrefab(name);
        go.AddComponent<BoxCollider>();
        var mc = go.AddComponent<MonsterController>();
        go.AddComponent<BufferController>().m_CannonBuff = false;

        var sa = AddSkeleton(Child(go.transform, "Anim"), name);
        var data = sa.skeletonDataAsset.GetSkeletonData(false);
        foreach (string size in new[] { "xiao", "zhong", "da" })
        {
            data.AddBone("beigongji_" + size, 0, 0.5f);
            data.AddBone("xuetiao_" + size, 0, 1.2f);
            data.AddBone("pengzhuang_" + size, 0, 0.5f, 0, 100, 100);
        }
        mc.m_MonsterAnimation = sa;

        GameObject bar = Child(go.transform, "HpBar");
        bar.AddComponent<RectTransform>();
        bar.AddComponent<Slider>();
        var hp = bar.AddComponent<HpBarController>();
        hp.m_HP = AddImage(bar.transform, "HP");
        hp.m_BarBG = Child(bar.transform, "BarBG").AddComponent<RectTransform>();
        hp.m_HP_Full = Blank("hp_full");
        hp.m_Low_Percent = 0.3f;
        hp.m_Middle_Percent = 0.6f;
        mc.m_HpBar = hp;

        mc.m_EffectPrefab = effect;
        mc.m_SkillTimePrefab = skillTime;
        mc.m_DropPrefab = drop;
        mc.m_HpEffectPrefab = hpEffect;
        return go;
    }

    static void RegisterMonsterPrefabs()
    {
        GameObject effect = EffectPrefab();

        GameObject skillTime = NewPrefab("SkillTimeBar");
        skillTime.AddComponent<RectTransform>();
        var st = skillTime.AddComponent<MonsterSkillTimeBarController>();
        st.m_Sp = new Sprite[0];
        st.m_Icon = AddImage(skillTime.transform, "Icon");
        st.m_Slider = Child(skillTime.transform, "Slider").AddComponent<Slider>();
        st.m_SliderBar = st.m_Slider.gameObject.AddComponent<RectTransform>();
        st.m_BarBG = Child(skillTime.transform, "BarBG").AddComponent<RectTransform>();
        st.m_FillArea = Child(skillTime.transform, "FillArea").AddComponent<RectTransform>();
        st.m_BlinkPrefab = NewPrefab("Blink");
        st.m_BlinkPrefab.AddComponent<RectTransform>();

        GameObject drop = NewPrefab("DropItem");
        var di = drop.AddComponent<DropItemController>();
        di.m_DropIcon = AddImage(drop.transform, "Icon");
        di.m_Sp = new Sprite[0];

        GameObject hpEffect = NewPrefab("HpEffect");
        var he = hpEffect.AddComponent<MonsterHpEffectController>();
        he.m_CritEffect = AddImage(hpEffect.transform, "Crit");
        he.m_BuffEffect = AddImage(hpEffect.transform, "Buff");
        he.m_GreenNumber = AddText(hpEffect.transform, "Green");
        he.m_RedNumber = AddText(hpEffect.transform, "Red");

        var done = new HashSet<string>();
        for (int row = 0; row < DataManager.ActorDB.GetDataCount(); row++)
        {
            string prefabName = DataManager.ActorDB.GetDataByNameByRow<string>(row, "PrefabName");
            if (string.IsNullOrEmpty(prefabName) || !done.Add(prefabName)) continue;
            GameObject go = MonsterPrefab(prefabName, effect, skillTime, drop, hpEffect);
            EngineHost.RegisterPrefab("Prefabs/Monster/" + prefabName, go);
        }
    }

    /// <summary>Gun avatars: a skeleton with the "GJ" fire bone, each gun's idle animation and its shoot
    /// animation (0.3 s) with a "fire" event at 0.1 s.</summary>
    static void RegisterCannonPrefabs()
    {
        var prefabs = new Dictionary<string, GameObject>();
        for (int row = 0; row < DataManager.GunPipeDB.GetDataCount(); row++)
        {
            string action = DataManager.GunPipeDB.GetDataByNameByRow<string>(row, "ActionName");
            if (string.IsNullOrEmpty(action)) continue;
            GameObject go;
            if (!prefabs.TryGetValue(action, out go))
            {
                go = NewPrefab(action);
                AddSkeleton(go, action).skeletonDataAsset.GetSkeletonData(false).AddBone("GJ", 0, 0.5f);
                go.AddComponent<GunAvatarController>();
                prefabs[action] = go;
                EngineHost.RegisterPrefab("Prefabs/Cannon/" + action, go);
            }
            var data = go.GetComponent<SkeletonAnimation>().skeletonDataAsset.GetSkeletonData(false);
            string idle = DataManager.GunPipeDB.GetDataByNameByRow<string>(row, "IdleAction");
            string shoot = DataManager.GunPipeDB.GetDataByNameByRow<string>(row, "ShootAction");
            if (!string.IsNullOrEmpty(idle) && data.FindAnimation(idle) == null) data.AddAnimation(idle, 1f);
            if (!string.IsNullOrEmpty(shoot)) data.AddAnimation(shoot, 0.3f).AddEvent(0.1f, "fire");
        }
    }

    static GameObject BulletPrefab<T>(string name, bool collider) where T : BaseBulletController
    {
        GameObject go = NewPrefab(name);
        if (collider)
        {
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(20, 20, 20);
        }
        var b = go.AddComponent<T>();
        b.m_Sp = new Sprite[0];
        b.m_BulletIcon = AddImage(go.transform, "Icon");
        GameObject boom = NewPrefab(name + "Boom");
        AddSkeleton(boom, "boom");
        boom.AddComponent<BulletEffectController>();
        b.m_EffectPrefab = boom;
        return go;
    }

    static GameObject BuildingPrefab()
    {
        GameObject go = NewPrefab("Building");
        var sa = AddSkeleton(Child(go.transform, "Anim"), "building");
        go.AddComponent<BuildingController>().m_BuildingAnimation = sa;
        return go;
    }

    static GameObject DevilPrefab()
    {
        GameObject go = NewPrefab("Devil");
        var d = go.AddComponent<DevilAwardController>();
        d.m_Icon = Child(go.transform, "Icon").transform;
        d.m_Devil = AddSkeleton(Child(d.m_Icon, "Devil"), "devil");
        return go;
    }

    static GameObject SummaryPrefab()
    {
        GameObject go = NewPrefab("Summary");
        var s = go.AddComponent<SummaryUIController>();
        s.m_Title = Child(go.transform, "Title");
        s.m_AwardTitle = Child(go.transform, "AwardTitle");
        s.m_PassNormalWave = AddText(go.transform, "PassNormalWave");
        s.m_OpenTips = AddText(go.transform, "OpenTips");
        s.m_AwardParent = Child(go.transform, "AwardParent");
        GameObject award = NewPrefab("BossAward");
        var ba = award.AddComponent<BossAwardItemController>();
        ba.m_Sp = new Sprite[0];
        ba.m_Icon = AddImage(award.transform, "Icon");
        ba.m_ItemCount = AddText(award.transform, "Count");
        s.m_AwardPrefab = award;
        s.m_Sp = new Sprite[0];
        s.m_Recommend = Child(go.transform, "Recommend");
        s.m_GunIcon = AddImage(s.m_Recommend.transform, "GunIcon");
        s.m_GunName = AddText(s.m_Recommend.transform, "GunName");
        s.m_NextBtn = Child(go.transform, "NextBtn").AddComponent<ButtonController>();
        s.m_MapBtn = Child(go.transform, "MapBtn").AddComponent<ButtonController>();
        return go;
    }
}
