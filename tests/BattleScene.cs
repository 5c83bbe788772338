// BattleScene: the battle scene (scene 1) as the start builds it (example/HostScenes), with handles
// on the objects the tests reach.
//
//   BattleScene s = BattleScene.Begin(lastPassWaveID, gunIDs...); // TestGame.Reset, PassGuides, shared battle globals
//                                         // zeroed, LastPassWaveID set (0 keeps it), Build, then each gun given by AddItem
//   BattleScene s = BattleScene.Build();  // call after TestGame.Reset(). Registers the host's prefabs and builds scene 1
//                                         // (Awake/OnEnable run; Start on the first Step, where EnergyBarController.Start
//                                         // fires StartBattle -> BattleController.GameStart).
//   s.Root  the canvas (tag "MainCvs")    s.Battle, s.Energy, s.Emitter, s.Guide, s.Grids (the 2048 board)
//   s.Slots AttackController[5], s.Slots[i].m_SlotIndex == i + 1     s.Monsters  the battle's live monster list
//   BattleScene.Hp(mc)        the monster's HP bar value (CurHp / Hp, 0..1)
//   BattleScene.PassGuides()  saves every Guide row as passed, so no guide pops up
// Guns are given through the game's own PlayerManager.AddItem(gunID, 1) (first free slot) after Build.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BattleScene
{
    public GameObject Root;
    public BattleController Battle;
    public EnergyBarController Energy;
    public EmitterController Emitter;
    public GuideController Guide;
    public GridsController Grids;
    public AttackController[] Slots;

    public List<MonsterController> Monsters { get { return Battle.GetMonsterList(); } }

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
        HostScenes.RegisterPrefabs();
        HostScenes.Build(1);
        var s = new BattleScene();
        s.Root = GameObject.FindGameObjectWithTag("MainCvs");
        s.Battle = Object.FindObjectOfType<BattleController>();
        s.Energy = Object.FindObjectOfType<EnergyBarController>();
        s.Emitter = Object.FindObjectOfType<EmitterController>();
        s.Guide = Object.FindObjectOfType<GuideController>();
        s.Grids = Object.FindObjectOfType<GridsController>();
        s.Slots = Object.FindObjectsOfType<AttackController>().OrderBy(a => a.m_SlotIndex).ToArray();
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
}
