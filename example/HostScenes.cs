// The engine host's part: the objects of each scene and the prefabs the scripts load, with every
// object reference and prefab path that the scripts placed in them use. Art is blank placeholders; no
// game logic lives here. The tests take their battle scene from here too.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>What an editor-made OnClick entry holds: a target object and a method name (kept by Instantiate).</summary>
public class ClickBinding : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Object whose behaviours receive the message named by m_Method on a click; the Click builder
    /// below sets this and m_Method together.
    /// </summary>
    public GameObject m_Target;
    public string m_Method;
    /// <summary>
    /// SendMessage runs the named method on each MonoBehaviour of m_Target, so a click on this
    /// object acts on another one. For example, Click(EnterBtn, eb, "EnterBattle") makes a click on
    /// EnterBtn call EnterBattle on the EnterBattleController of eb.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData) { m_Target.SendMessage(m_Method); }
}

public static class HostScenes
{
    static Transform s_Hold;   // inactive holder: objects built under it wake only when placed in the scene

    // ---------------- small builders ----------------
    static GameObject Go(string name, Transform parent = null, string tag = null)
    {
        // The holder is made on the first call and kept across scene loads by DontDestroyOnLoad,
        // so prefabs built under it outlive every scene change.
        if (s_Hold == null)
        {
            s_Hold = new GameObject("PrefabHolder").transform;
            // Children of an inactive object are inactive in the hierarchy, so components added to
            // held objects do not get Awake or OnEnable until Place moves them out.
            s_Hold.gameObject.SetActive(false);
            Object.DontDestroyOnLoad(s_Hold.gameObject);
        }
        var g = new GameObject(name);
        // With no parent given, the object goes under the holder. The false argument keeps the
        // local position, rotation and scale as set, instead of keeping the world position.
        g.transform.SetParent(parent ?? s_Hold, false);
        if (tag != null) g.tag = tag;
        return g;
    }
    static T Ui<T>(string name, Transform parent) where T : Component => Go(name, parent).AddComponent<T>();
    static Text Txt(Transform parent) => Ui<Text>("Text", parent);
    /// <summary>
    /// Resources.Load gives null when no sprite exists under that path, and the Image is then left
    /// with no sprite. "blank" is the default name; the hp bar passes "hp_full".
    /// </summary>
    static Image Img(Transform parent, string sprite = "blank")
    {
        var i = Ui<Image>("Image", parent);
        i.sprite = Resources.Load<Sprite>("Textures/" + sprite);
        return i;
    }
    /// <summary>
    /// Replaces an editor OnClick entry: a pointer click on button sends method to target through
    /// ClickBinding.
    /// </summary>
    static void Click(GameObject button, GameObject target, string method)
    {
        var b = button.AddComponent<ClickBinding>();
        b.m_Target = target; b.m_Method = method;
    }
    /// <summary>
    /// Creates a skeleton from a blank data asset of the given name and adds the MeshRenderer that
    /// draws it. Callers that later add bones or animations to the data call Initialize(true)
    /// again.
    /// </summary>
    static SkeletonAnimation Skeleton(GameObject g, string name)
    {
        var s = g.AddComponent<SkeletonAnimation>();
        s.skeletonDataAsset = SkeletonDataAsset.CreateBlank(name);
        s.Initialize(true);
        g.AddComponent<MeshRenderer>();
        return s;
    }
    /// <summary>
    /// Registers the object with the engine host under path and returns it, so a build can be
    /// assigned and registered in one expression.
    /// </summary>
    static GameObject Prefab(string path, GameObject g) { EngineHost.RegisterPrefab(path, g); return g; }
    /// <summary>
    /// An empty held object registered under "Host/" plus its name. It is used where a script only
    /// needs some prefab reference.
    /// </summary>
    static GameObject Blank(string name) => Prefab("Host/" + name, Go(name));
    /// <summary>Places a built root into the scene; its behaviours wake now.</summary>
    static void Place(GameObject root) { root.transform.SetParent(null, false); }

    /// <summary>
    /// The camera is placed at once. The canvas is returned unplaced, so the caller fills it and
    /// places it last. The guide layer is handed back through guide so that guides and skill icons
    /// can be parented to it.
    /// </summary>
    static Transform UiRoot(out Transform guide)
    {
        var cam = Go("Main Camera", null, "MainCamera").AddComponent<Camera>();
        Place(cam.gameObject);
        var canvas = Go("Canvas", null, "MainCvs");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>().worldCamera = cam;
        canvas.transform.localScale = Vector3.one * 0.01f;          // a camera-space canvas: 100 px per unit,
        canvas.transform.localPosition = new Vector3(0f, 0f, 100f); // 100 units in front of the camera
        // The GuideLayer child carries the "Guide" tag. Guides, manual skill buff icons and the
        // down bar's prefabs are parented to it.
        guide = Go("GuideLayer", canvas.transform, "Guide").transform;
        return canvas.transform;
    }

    // ---------------- prefabs ----------------
    static GameObject s_Effect, s_EnterBattle, s_Input, s_GuideClick, s_GuideTouch, s_GuideAvatar, s_GuideImage, s_GuideDouble, s_Drop, s_HpEffect,
        s_Devil, s_Summary, s_LoseTips, s_SkillCD;

    /// <summary>The dialog (MessageBox) and the floating tip (TextTips) that every scene loads.</summary>
    public static void RegisterDialogs()
    {
        var mb = Go("MessageBox");
        var box = mb.AddComponent<MessageBoxController>();
        box.m_MessageBorder = Go("Border", mb.transform).transform;
        box.m_Title = Txt(mb.transform); box.m_Content = Txt(mb.transform);
        box.m_LeftBtn = Ui<Button>("LeftBtn", mb.transform);
        box.m_RightBtn = Ui<Button>("RightBtn", mb.transform);
        box.m_CenterBtn = Ui<Button>("CenterBtn", mb.transform);
        box.m_CloseBtn = Ui<Button>("CloseBtn", mb.transform);
        box.m_LeftText = Txt(box.m_LeftBtn.transform); box.m_LeftIcon = Go("Icon", box.m_LeftBtn.transform);
        box.m_RightText = Txt(box.m_RightBtn.transform); box.m_RightIcon = Go("Icon", box.m_RightBtn.transform);
        box.m_CenterText = Txt(box.m_CenterBtn.transform); box.m_CenterIcon = Go("Icon", box.m_CenterBtn.transform);
        // Scripts load this dialog by the "Prefabs/MessageBox" path. Program's Report reads
        // m_Content and clicks m_CenterBtn or m_RightBtn, so those fields must stay set.
        Prefab("Prefabs/MessageBox", mb);

        var tip = Go("TextTips");
        tip.AddComponent<Text>();
        tip.AddComponent<TextTips>();
        Prefab("Prefabs/TextTips", tip);
    }

    /// <summary>A bullet as EmitterController fires it: its script, icon and the effect of its hit.</summary>
    static GameObject Bullet<T>(string name) where T : BaseBulletController
    {
        // The type argument picks the bullet script. For name "Missile", this registers
        // "Host/Missile" and its hit effect "Host/MissileBoom".
        var g = Go(name);
        var b = g.AddComponent<T>();
        // An empty sprite array, not null, so the script gets no sprites but can still read the
        // array's length.
        b.m_BulletIcon = Img(g.transform); b.m_Sp = new Sprite[0];
        var boom = Go(name + "Boom");
        Skeleton(boom, "boom");
        boom.AddComponent<BulletEffectController>();
        b.m_EffectPrefab = Prefab("Host/" + name + "Boom", boom);
        return Prefab("Host/" + name, g);
    }

    /// <summary>Builds every prefab once; they survive scene loads.</summary>
    public static void RegisterPrefabs()
    {
        // The dialogs come first. The order below matters: s_Effect, s_Drop, s_HpEffect and
        // skillTime are built before the monster loop reads them. The scene builders read the s_
        // fields, so this whole method must run before any Build.
        RegisterDialogs();
        var eff = Go("Effect");
        eff.AddComponent<EffectController>().m_EffectAnimation = Skeleton(eff, "effect");
        s_Effect = Prefab("Host/Effect", eff);

        var eb = Go("EnterBattle");
        var ebc = eb.AddComponent<EnterBattleController>();
        ebc.m_BattleName = Txt(eb.transform); ebc.m_BattleNum = Txt(eb.transform);
        ebc.m_FireEffect = Blank("FireEffect");
        // Program looks up the child name "EnterBtn" with GameObject.Find when no click guide is
        // showing.
        Click(Go("EnterBtn", eb.transform), eb, "EnterBattle");
        s_EnterBattle = Prefab("Host/EnterBattle", eb);

        var inp = Go("InputName");
        var inc = inp.AddComponent<InputNameController>();
        inc.m_Tips = Txt(inp.transform); inc.m_Holder = Txt(inp.transform);
        inc.m_Input = Ui<InputField>("Input", inp.transform);
        // Program finds "OkBtn" by name under the name prompt and clicks it after filling m_Input.
        Click(Go("OkBtn", inp.transform), inp, "PressBtn");
        s_Input = Prefab("Host/InputName", inp);

        var gc = Go("GuideClick");
        var gcc = gc.AddComponent<GuideClickController>();
        // Program clicks m_ClickArea in place of the button the guide covers, so the "BtnClick"
        // binding must be on this object.
        gcc.m_ClickArea = Go("ClickArea", gc.transform); gcc.m_ClickArea.AddComponent<RectTransform>();
        Click(gcc.m_ClickArea, gc, "BtnClick");
        gcc.m_GuideImage = Img(gc.transform); gcc.m_BG = Img(gc.transform);
        s_GuideClick = Prefab("Host/GuideClick", gc);

        var gt = Go("GuideTouch");
        var gtc = gt.AddComponent<GuideTouchController>();
        gtc.m_PathIcon = Img(gt.transform); gtc.m_GuideImage = Img(gt.transform);
        s_GuideTouch = Prefab("Host/GuideTouch", gt);

        var ga = Go("GuideAvatar");
        var gac = ga.AddComponent<GuideAvatarController>();
        gac._GuideAnimation = Skeleton(Go("Anim", ga.transform), "guide");
        gac.m_BG = Img(ga.transform);
        s_GuideAvatar = Prefab("Host/GuideAvatar", ga);

        var gi = Go("GuideImage");
        gi.AddComponent<GuideImageController>().m_Block = Go("Block", gi.transform);
        // Finds the Block child made on the line above. Report taps m_Block whenever a
        // GuideImageController appears.
        Click(gi.transform.Find("Block").gameObject, gi, "BtnClick");
        s_GuideImage = Prefab("Host/GuideImage", gi);

        var gdb = Go("GuideDouble");
        var frame = Go("Frame", gdb.transform);
        frame.AddComponent<Image>();
        gdb.AddComponent<GuideDoubleController>().m_Frame = frame.AddComponent<FrameAnimation>();
        s_GuideDouble = Prefab("Host/GuideDouble", gdb);

        var gb = Go("GuideBlank");
        gb.AddComponent<GuideBlankController>().m_Animation = Skeleton(Go("Anim", gb.transform), "guide");
        // GuideBlank and GuideStory are not kept in fields. They are reached only through their
        // "Prefabs/Guide/" paths.
        Prefab("Prefabs/Guide/GuideBlank", gb);

        var gs = Go("GuideStory");
        var gsc = gs.AddComponent<GuideStoryController>();
        gsc.m_StoryImage = Ui<RawImage>("Story", gs.transform); gsc.m_Dialog = Txt(gs.transform);
        Prefab("Prefabs/Guide/GuideStory", gs);

        var drop = Go("Drop");
        var dc = drop.AddComponent<DropItemController>();
        dc.m_DropIcon = Img(drop.transform); dc.m_Sp = new Sprite[0];
        s_Drop = Prefab("Host/Drop", drop);

        var hp = Go("HpEffect");
        var hpc = hp.AddComponent<MonsterHpEffectController>();
        hpc.m_CritEffect = Img(hp.transform); hpc.m_BuffEffect = Img(hp.transform);
        hpc.m_GreenNumber = Txt(hp.transform); hpc.m_RedNumber = Txt(hp.transform);
        s_HpEffect = Prefab("Host/HpEffect", hp);

        var st = Go("SkillTime");
        var stc = st.AddComponent<MonsterSkillTimeBarController>();
        stc.m_Sp = new Sprite[0]; stc.m_Icon = Img(st.transform);
        stc.m_Slider = Ui<Slider>("Slider", st.transform); stc.m_SliderBar = Go("Bar", st.transform).AddComponent<RectTransform>();
        stc.m_BarBG = Img(st.transform).rectTransform; stc.m_FillArea = Img(st.transform).rectTransform;
        stc.m_BlinkPrefab = Blank("Blink"); stc.m_BlinkPrefab.AddComponent<RectTransform>();
        // Kept in a local, not a field, because only the monster prefabs built later in this
        // method use it.
        var skillTime = Prefab("Host/SkillTime", st);

        // The battle's popups: the devil, the boss summary, the lose tips, a manual skill's buff icon.
        var devil = Go("Devil");
        var dac = devil.AddComponent<DevilAwardController>();
        dac.m_Icon = Go("Icon", devil.transform).transform;
        // The devil skeleton sits under Icon, and a click on Icon sends "CatchDevil" to the root's
        // DevilAwardController.
        dac.m_Devil = Skeleton(Go("Devil", dac.m_Icon), "devil");
        Click(dac.m_Icon.gameObject, devil, "CatchDevil");
        s_Devil = Prefab("Host/Devil", devil);

        var sum = Go("Summary");
        var suc = sum.AddComponent<SummaryUIController>();
        suc.m_Title = Go("Title", sum.transform); suc.m_AwardTitle = Go("AwardTitle", sum.transform);
        suc.m_PassNormalWave = Txt(sum.transform); suc.m_OpenTips = Txt(sum.transform);
        suc.m_AwardParent = Go("Awards", sum.transform);
        var award = Go("BossAward");
        var bac = award.AddComponent<BossAwardItemController>();
        bac.m_Sp = new Sprite[0]; bac.m_Icon = Img(award.transform); bac.m_ItemCount = Txt(award.transform);
        suc.m_AwardPrefab = Prefab("Host/BossAward", award);
        suc.m_Sp = new Sprite[0];
        suc.m_Recommend = Go("Recommend", sum.transform);
        suc.m_GunIcon = Img(suc.m_Recommend.transform); suc.m_GunName = Txt(suc.m_Recommend.transform);
        // Both buttons are made with the same steps and then found by name, so the two names in
        // the array must match the Find calls below.
        foreach (var name in new[] { "NextBtn", "MapBtn" }) Ui<Button>(name, sum.transform).gameObject.AddComponent<ButtonController>();
        suc.m_NextBtn = sum.transform.Find("NextBtn").GetComponent<ButtonController>();
        suc.m_MapBtn = sum.transform.Find("MapBtn").GetComponent<ButtonController>();
        Click(suc.m_NextBtn.gameObject, sum, "NextWave"); Click(suc.m_MapBtn.gameObject, sum, "OpenMap");
        s_Summary = Prefab("Host/Summary", sum);

        var lose = Go("LoseTips");
        lose.AddComponent<LoseTipsController>();
        Click(Go("CloseBtn", lose.transform), lose, "CloseUI");
        s_LoseTips = Prefab("Host/LoseTips", lose);

        var cd = Go("SkillCD");
        cd.AddComponent<Image>();
        var cdc = cd.AddComponent<ManualSkillCDController>();
        // The cooldown icon starts with a fill amount of 0.
        cdc.m_CDIcon = Img(cd.transform); cdc.m_CDIcon.fillAmount = 0f; cdc.m_Sp = new Sprite[0];
        s_SkillCD = Prefab("Host/SkillCD", cd);

        // The offline reward.
        var auto = Go("AutoFightUI");
        auto.AddComponent<AutoFightController>().m_Anim = Skeleton(Go("Anim", auto.transform), "offline");
        // The whole panel is the click target. Program taps it only when m_Anim plays
        // "lingjiang2".
        Click(auto, auto, "ObtainGold");
        Prefab("Prefabs/AutoFightUI", auto);

        // Monsters: the bones the script reads (hit point, hp bar, collider size in the bone's scale).
        for (int i = 1; i <= 4; i++)
        {
            var m = Go("MonsterPrefab" + i);
            var mc = m.AddComponent<MonsterController>();
            m.AddComponent<BoxCollider>();
            m.AddComponent<BufferController>().m_CannonBuff = false;
            mc.m_MonsterAnimation = Skeleton(Go("Anim", m.transform), "monster" + i);
            // Bones are added to the data of the asset made by Skeleton. Three sizes with three
            // bones each gives nine bones per monster.
            var data = mc.m_MonsterAnimation.skeletonDataAsset.GetSkeletonData(false);
            foreach (var size in new[] { "xiao", "zhong", "da" })
            {
                data.AddBone("beigongji_" + size, 0f, 0.4f);
                data.AddBone("xuetiao_" + size, 0f, 0.9f);
                data.AddBone("pengzhuang_" + size, 0f, 0.4f, 0f, 80f, 80f);
            }
            data.AddAnimation("walk", 1f);
            data.AddAnimation("death", 0.5f);
            // Initialized again so the skeleton is built with the bones and animations added
            // above.
            mc.m_MonsterAnimation.Initialize(true);
            var bar = Go("HpBar", m.transform);
            bar.AddComponent<RectTransform>();
            var hb = bar.AddComponent<HpBarController>();
            bar.AddComponent<Slider>();
            hb.m_HP = Img(bar.transform, "hp_full");
            // m_HP_Full keeps the "hp_full" sprite that the image starts with.
            hb.m_HP_Full = hb.m_HP.sprite;
            hb.m_BarBG = Img(bar.transform).rectTransform;
            mc.m_HpBar = hb;
            // Every monster prefab shares the effect, drop and hp-effect prefabs built earlier in
            // this method.
            mc.m_EffectPrefab = s_Effect; mc.m_DropPrefab = s_Drop; mc.m_HpEffectPrefab = s_HpEffect;
            mc.m_SkillTimePrefab = skillTime;
            Prefab("Prefabs/Monster/MonsterPrefab" + i, m);
        }

        // The gun: its shoot animation carries the "fire" event and turns the barrel back and
        // forth (a rotate timeline, as the skeleton file holds it); the muzzle is the "GJ" bone.
        var gun = Go("GunAvatar");
        var gunAnim = Skeleton(gun, "gun");
        var gd = gunAnim.skeletonDataAsset.GetSkeletonData(false);
        // "GJ" is added first and "barrel" second, so barrel has index 1. The recoil timeline
        // below targets that index.
        gd.AddBone("GJ", 0f, 0.5f);
        gd.AddBone("barrel");
        gd.AddAnimation("idle", 1f);
        // Three frames: 0° at 0 s, -8° at 0.1 s, and back to 0° at 0.3 s. The "fire" event at 0.1
        // s falls on the deepest turn, and the 0.3 s shoot length ends on the last frame.
        var recoil = new Spine.RotateTimeline(3) { BoneIndex = 1 };
        recoil.SetFrame(0, 0f, 0f); recoil.SetFrame(1, 0.1f, -8f); recoil.SetFrame(2, 0.3f, 0f);
        gd.AddAnimation("shoot", 0.3f).AddEvent(0.1f, "fire").Timelines.Add(recoil);
        gunAnim.Initialize(true);
        gun.AddComponent<GunAvatarController>();
        Prefab("Prefabs/Cannon/GunAvatar", gun);
    }

    // ---------------- scenes ----------------
    public static void Build(int scene)
    {
        // Scene numbers map as 0 Logo, 1 Battle, 2 Map, 3 Loading and 4 ChangeScene. Any other
        // number builds nothing. Program waits on 2 for the map and on 1 for the battle.
        switch (scene)
        {
            case 0: Logo(); break;
            case 3: Loading(); break;
            case 2: Map(); break;
            case 4: Change(); break;
            case 1: Battle(); break;
        }
    }

    static void Logo()
    {
        var root = Go("Logo");
        root.AddComponent<LogoView>().m_Illegal = Ui<IllegalTips>("Illegal", root.transform);
        Place(root);
    }

    static void Loading()
    {
        var root = Go("Loading");
        root.AddComponent<LoadingController>().m_LoadingPrograss = Ui<Slider>("Bar", root.transform);
        Place(root);
    }

    static void Change()
    {
        var root = Go("ChangeScene");
        var c = root.AddComponent<ChangeSceneController>();
        c.m_Help = Txt(root.transform); c.m_LoadingPrograss = Ui<Slider>("Bar", root.transform);
        Place(root);
    }

    /// <summary>
    /// Used by both Map and Battle. The guide prefabs come from the s_ fields, so RegisterPrefabs
    /// must have run first.
    /// </summary>
    public static GuideController Guides(Transform parent, Transform guideLayer)
    {
        var g = Ui<GuideController>("Guide", parent);
        g.m_GuideParent = guideLayer;
        g.m_InputPrefab = s_Input; g.m_GuideClickPrefab = s_GuideClick;
        g.m_GuideTouchPrefab = s_GuideTouch; g.m_GuideAvatarPrefab = s_GuideAvatar; g.m_GuideImagePrefab = s_GuideImage;
        g.m_GuideDoublePrefab = s_GuideDouble;
        return g;
    }

    static void Map()
    {
        // The canvas stays unplaced until the end, so every MapController and guide wakes with its
        // references already set.
        var canvas = UiRoot(out var guide);
        var main = Go("MapMain", canvas);
        var mm = main.AddComponent<MapMainController>();
        mm.m_EnterBattlePrefab = s_EnterBattle;
        mm.m_EnterBattleParent = Go("Popups", canvas);
        mm.m_Top = Go("Top", main.transform); mm.m_Top.AddComponent<RectTransform>();
        mm.m_Bottom = Go("Bottom", main.transform); mm.m_Bottom.AddComponent<RectTransform>();
        // Builds Map1 to Map3 with ids 1 to 3. Program waits for "Map1" and picks the map whose
        // m_WaveName ends with document text 137.
        for (int id = 1; id <= 3; id++)
        {
            var mapGo = Go("Map" + id, main.transform);
            var map = mapGo.AddComponent<MapController>();
            map.m_MapID = id;
            map.m_BattleAnim = Skeleton(Go("Map" + id + "Anim", mapGo.transform), "map");
            map.m_WaveNumber = Txt(mapGo.transform); map.m_WaveName = Txt(mapGo.transform);
            map.m_Path = Go("Path", mapGo.transform);
            Click(mapGo, mapGo, "BtnClick");
        }
        Guides(main.transform, guide);
        MainUI(Go("UI", canvas));
        // The canvas is placed last, so everything built under it wakes together.
        Place(canvas.gameObject);
    }

    static MainUIController MainUI(GameObject ui)
    {
        var main = ui.AddComponent<MainUIController>();
        // The chained assignment makes all three fields refer to the same empty array.
        main.m_ShakeUI = main.m_ShakeGrass = main.m_ShakeScale = new GameObject[0];
        main.m_DropPrefab = s_Drop; main.m_MoreGoldPrefab = Blank("MoreGold");
        main.m_GunCarmera = Go("GunCamera", ui.transform);
        return main;
    }

    static void Battle()
    {
        var canvas = UiRoot(out var guide);
        var gold = Ui<GoldController>("Gold", canvas);
        gold.m_GoldNumber = Txt(canvas);
        // A canvas-space position, in pixels at 100 per unit.
        gold.transform.localPosition = new Vector3(-250, 520, 0);

        // The field: monsters, bullets and guns share one frame (100 units = 1 world unit).
        var field = Go("BulletWindow", canvas, "BulletWindow").transform;
        var battle = field.gameObject.AddComponent<BattleController>();
        battle.m_WaveBossLeave = Go("BossLeave", field); battle.m_WaveBossFight = Go("BossFight", field);
        battle.m_WaveIcon = Go("WaveIcon", field); battle.m_BossWaveIcon = Go("BossWaveIcon", field);
        battle.m_MonsterPool = Go("MonsterPool", field);
        battle.m_WaveCount = Txt(field); battle.m_BattleTime = Txt(field);
        battle.m_Bg = Ui<RawImage>("Bg", field);
        // The background gets the "Textures/none" texture.
        battle.m_Bg.texture = Resources.Load<Texture2D>("Textures/none");
        battle.m_EffectPrefab = s_Effect;
        battle.m_BuildList = Go("BuildList", field).transform;
        var building = Go("Building");
        building.AddComponent<BuildingController>().m_BuildingAnimation = Skeleton(Go("Anim", building.transform), "building");
        battle.m_BuildingPrefab = Prefab("Host/Building", building);
        battle.m_DevilPrefab = s_Devil; battle.m_SummaryPrefab = s_Summary; battle.m_LoseTipsPrefab = s_LoseTips;

        var em = Ui<EmitterController>("Emitter", field);
        em.m_Battle = battle;
        em.m_Bullet = Bullet<BulletController>("Bullet");
        // The collider is added to the bullet prefab itself, so fired copies carry a 20 by 40
        // trigger box in field units.
        var box = em.m_Bullet.AddComponent<BoxCollider>();
        box.isTrigger = true; box.size = new Vector3(20f, 40f, 1f);
        em.m_CurveBullet = Bullet<CurveBulletController>("CurveBullet");
        em.m_Missile = Bullet<MissileController>("Missile");
        em.m_TrapBullet = Bullet<TrapBulletController>("TrapBullet");
        em.m_Lightning = Bullet<LightningController>("Lightning");
        em.m_Lightning.AddComponent<TrailRenderer>().time = 0.2f;
        // One MonsterSkillEffect and one DestroyEffect are shared by all five cannons.
        GameObject skillEffect = Blank("MonsterSkillEffect"), destroyEffect = Blank("DestroyEffect");

        for (int slot = 1; slot <= 5; slot++)
        {
            var a = Go("Cannon0" + slot, field);
            // x = -360 + slot * 120 puts slots 1 to 5 at -240, -120, 0, 120 and 240, all at y 100.
            a.transform.localPosition = new Vector3(-360 + slot * 120, 100, 0);
            a.AddComponent<BufferController>();
            var ac = a.AddComponent<AttackController>();
            ac.m_SlotIndex = slot; ac.m_Battle = battle;
            ac.m_SkillIcon = Img(a.transform); ac.m_SkillSp = new Sprite[0];
            ac.m_GunInfo = Go("GunInfo", a.transform); ac.m_GunLevel = Txt(a.transform);
            ac.m_GunParent = Go("GunParent", a.transform);
            ac.m_LockParent = Go("LockParent", a.transform); ac.m_Arrow = Go("Arrow", a.transform);
            ac.m_LockIcon = Go("LockIcon", a.transform);
            ac.m_ParticleParent = Go("Particles", a.transform);
            ac.m_AngerEffectPrefab = Blank("AngerEffect");
            ac.m_DestroyClock = Go("Clock", a.transform); ac.m_DestroyClockTime = Txt(a.transform);
            ac.m_MonsterSkillEffect = skillEffect; ac.m_DestroyEffect = destroyEffect;
            ac.m_Stars = new GameObject[0];
            // A click anywhere on the cannon root sends "OnGunClick" to its AttackController.
            Click(a, a, "OnGunClick");
        }

        // The 2048 board and its input.
        var board = Go("Board", canvas);
        board.transform.localPosition = new Vector3(0, -300, 0);
        var grids = board.AddComponent<GridsController>();
        var sprites = new Sprite[12];
        // Sprite i is named 2 to the power (i + 1): i = 0 gives "2", and i = 11 gives "4096". All
        // cells share this one array.
        for (int i = 0; i < 12; i++) sprites[i] = Resources.Load<Sprite>("Textures/" + (1 << (i + 1)));
        grids.m_GridCells = new GridCellController[16];
        for (int i = 0; i < 16; i++)
        {
            var cell = Go("Cell" + i, board.transform);
            // Cell i sits at column i % 4 and row i / 4, 150 px apart and centred on the board.
            // Cell 0 is at (-225, 225), cell 5 at (-75, 75) and cell 15 at (225, -225).
            cell.transform.localPosition = new Vector3(-225 + i % 4 * 150, 225 - i / 4 * 150, 0);
            var gcc = cell.AddComponent<GridCellController>();
            gcc.m_Border = Go("Border", cell.transform); gcc.m_Sprites = sprites;
            gcc.m_CellImage = Img(cell.transform);
            grids.m_GridCells[i] = gcc;
        }
        grids.m_MonsterSkillEffect = Blank("SkillEffect"); grids.m_DisapearEffect = Blank("Disappear");
        // The touch handler is on the "Board" object, which is the one Program's Swipe sends
        // pointer down and up events to.
        board.AddComponent<GridTouchController>().m_Grids = grids;

        var ui = Go("UI", canvas);
        var energy = ui.AddComponent<EnergyBarController>();
        energy.m_TxFirePrefab = Blank("Fire"); energy.m_BoomEffect = Blank("Boom");
        energy.m_AddAngerEffect = Blank("AddAnger");
        energy.m_AngerNumber = Txt(ui.transform); energy.m_AngerBar = Img(ui.transform);
        energy.m_BuyEnergyPrefab = Blank("BuyEnergy");
        MainUI(ui);
        var skills = ui.AddComponent<ManualSkillController>();
        // Manual skill buff icons are parented to the guide layer.
        skills.m_PrefabParent = guide.gameObject; skills.m_ManualSkillBuffPrefab = s_SkillCD;
        // Each manual skill's animation, by the table's SkillAction.
        for (int row = 0; row < DataManager.ManualSkillDB.GetDataCount(); row++)
        {
            string action = DataManager.ManualSkillDB.GetDataByNameByRow<string>(row, "SkillAction");
            // The action name serves as object name, prefab path suffix and skeleton name.
            if (!string.IsNullOrEmpty(action)) Skeleton(Prefab("Prefabs/ManualSkill/" + action, Go(action)), action);
        }
        var down = ui.AddComponent<DownBarController>();
        down.m_PrefabParent = guide.gameObject; down.m_Selecteds = new GameObject[0];
        down.m_TrainNew = Go("TrainNew", ui.transform);
        Guides(ui.transform, guide);
        // Placed last so that BattleController, the cannons and the board wake with all references
        // set.
        Place(canvas.gameObject);
    }
}
