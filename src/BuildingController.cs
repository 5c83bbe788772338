/*
 * Drives a placed building or trap from rows of DataManager.BuildingDB keyed by its ID. SetData or
 * SetTrapData loads position, damage and destroy rules, then AnimationDepth sets its draw order.
 * Only traps act in Update: they tick on a timer and attack while any monster in the
 * BattleController's list is visible. An attack either damages monsters in the configured circle
 * or rectangle at once, or plays the attack animation and does so when it completes; after a hit,
 * the building is destroyed once _TimeDelta reaches DestroyTime. A BuildingUpdate event swaps the
 * ID in place and restarts the idle animation.
 */
using System.Collections.Generic;
using UnityEngine;

//建筑控制器

public class BuildingController : MonoBehaviour
{
    public SkeletonAnimation m_BuildingAnimation;

    /// <summary>
    /// Counts one-second ticks for BDT_Time traps, is reset to 0 on each BDT_Pass attack, and is -1
    /// for other destroy types.
    /// </summary>
    private int _TimeDelta;             //持续时间
    /// <summary>
    /// Seconds accumulated toward the next attack tick.
    /// </summary>
    private float _AttackTimeDelta;     //攻击时间

    private int _BuildingID;
    private BuildingTypes _BuildType;
    private BuildingDestroyTypes _DestroyType;

    private int _DamageValue;
    private bool _DamageCrit;
    private int _DamageBuff;
    private string _AttackEffect1;
    private string _AttackEffect2;

    private BattleController _Battle;
    private MonsterPathTypes _PathType;

    private void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so a destroyed building no longer receives
        // upgrade events.
        Singleton<DelegetManager>.Instance.BuildingUpdate += BuildingUpdate;
    }

    private void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.BuildingUpdate -= BuildingUpdate;
        m_BuildingAnimation = null;
    }

    void Start()
    {
        // _Battle is looked up once in Start; Update and the attack checks use it, so they need a
        // BattleController in the scene.
        _Battle = FindObjectOfType<BattleController>();
    }

    private void BuildingUpdate(int buildingID, int nextBuildID)
    {
        // Only the building whose current ID matches reacts; it takes nextBuildID, so later DB
        // reads use the new row.
        if (_BuildingID == buildingID)
        {
            _BuildingID = nextBuildID;
            string idleAction = DataManager.BuildingDB.GetDataByNameByID<string>(_BuildingID, "IdleAction");
            m_BuildingAnimation.state.SetAnimation(0, idleAction, true);
        }
    }

    public void SetData(int buildID)
    {
        _BuildingID = buildID;
        _DestroyType = (BuildingDestroyTypes)DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "DestroyType");
        _BuildType = (BuildingTypes)DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "BuildingType");

        // SetData takes damage and buff from the DB only; _DamageCrit and both effects keep their
        // current values, which are false and null on a fresh component.
        _DamageValue = DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "DamageValue");
        _DamageBuff = DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "BuffID");

        int posX = DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "PosX");
        int posY = DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "PoxY");
        
        if (_BuildType == BuildingTypes.BT_Trap)
        {
            // For traps, the path is inferred from the exact Y: 430 gives up, 340 middle and 250
            // down; any other Y leaves _PathType at its previous value, which AnimationDepth then
            // uses.
            switch (posY)
            {
                case 430:
                    _PathType = MonsterPathTypes.MPT_UpPath;
                    break;
                case 340:
                    _PathType = MonsterPathTypes.MPT_MiddlePath;
                    break;
                case 250:
                    _PathType = MonsterPathTypes.MPT_DownPath;
                    break;
            }
        }

        transform.localPosition = new Vector3(posX, posY, 0);
        string idleAction = DataManager.BuildingDB.GetDataByNameByID<string>(_BuildingID, "IdleAction");
        m_BuildingAnimation.state.SetAnimation(0, idleAction, true);
        AnimationDepth();
    }

    public void SetTrapData(int buildID, Vector3 pos, MonsterPathTypes type, int attack, bool crit, int buffID, string effect1, string effect2)
    {
        _BuildingID = buildID;
        _DestroyType = (BuildingDestroyTypes)DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "DestroyType");
        _BuildType = (BuildingTypes)DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "BuildingType");

        // A positive attack means the caller supplies all hit data; otherwise damage and buff come
        // from the DB row, while crit and effects keep their current values.
        if (attack > 0)
        {
            _DamageValue = attack;
            _DamageBuff = buffID;

            _DamageCrit = crit;
            _AttackEffect1 = effect1;
            _AttackEffect2 = effect2;
        }
        else
        {
            _DamageValue = DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "DamageValue");
            _DamageBuff = DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "BuffID");
        }
        // Z is forced to 0 whatever the caller passed.
        pos.z = 0;
        transform.localPosition = pos;
        _PathType = type;
        string idleAction = DataManager.BuildingDB.GetDataByNameByID<string>(_BuildingID, "IdleAction");
        m_BuildingAnimation.state.SetAnimation(0, idleAction, true);
        AnimationDepth();
    }

    //动画播放完成
    private void AnimationComplete(Spine.AnimationState state, int trackIndex, int loop)
    {
        // Called when the attack animation finishes, so damage lands at the end of the animation,
        // not when it starts.
        if (CheckAttack())
        {
            int destroyTime = DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "DestroyTime");
            if (_TimeDelta >= destroyTime)
            {
                Destroy(gameObject);
            }
        }
    }

    private void Update()
    {
        if (_BuildType == BuildingTypes.BT_Trap)
        {
            if (_DestroyType == BuildingDestroyTypes.BDT_Pass)
            {
                // BDT_Pass traps tick every 0.5 s. Subtracting the interval instead of zeroing
                // keeps the leftover time, though at most one tick runs per frame.
                _AttackTimeDelta += Time.deltaTime;
                if (_AttackTimeDelta > 0.5f)
                {
                    _AttackTimeDelta -= 0.5f;
                    if (AttackTriger())
                    {
                        // Each attack restarts _TimeDelta at 0, so with DestroyTime 0 the trap is
                        // destroyed after the first attack that hits a monster.
                        _TimeDelta = 0;
                        Attack();
                    }
                }

            }
            else
            {
                _AttackTimeDelta += Time.deltaTime;
                if (_AttackTimeDelta > 1f)
                {
                    // Other traps tick once per second, again keeping the remainder.
                    _AttackTimeDelta--;
                     //持续伤害
                    if (_DestroyType == BuildingDestroyTypes.BDT_Time)
                    {
                        _TimeDelta++;
                    }
                    else
                    {
                        _TimeDelta = -1;
                    }

                    if (AttackTriger())
                    {
                        Attack();
                    }
                    else
                    {
                        // With no visible monster, a BDT_Time trap is removed once its tick count
                        // reaches DestroyTime, for example on the fifth tick for DestroyTime 5.
                        int destroyTime = DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "DestroyTime");
                        if (_TimeDelta >= destroyTime)
                        {
                            Destroy(gameObject);
                        }
                    }
                }
            }
        }



    }

    //检查怪物是否已进入摄像机区域
    private bool AttackTriger()
    {
        // Returns true at the first visible monster; an empty list gives false.
        bool res = false;
        List<MonsterController> monsterList = _Battle.GetMonsterList();
        for (int i = 0; i < monsterList.Count; i++)
        {
            MonsterController mc = monsterList[i];
            if (mc.IsVisiable())
            {
                res = true;
                break;
            }
        }
        return res;
    }

    //陷阱攻击
    private void Attack()
    {
        string attackAction = DataManager.BuildingDB.GetDataByNameByID<string>(_BuildingID, "AttackAction");
        // Without an attack animation, the damage and destroy check run immediately; with one,
        // they wait for AnimationComplete.
        if (string.IsNullOrEmpty(attackAction))
        {
            if (CheckAttack())
            {
                int destroyTime = DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "DestroyTime");
                if (_TimeDelta >= destroyTime)
                {
                    Destroy(gameObject);
                }
            }
        }
        else
        {
            Spine.TrackEntry track = m_BuildingAnimation.state.SetAnimation(0, attackAction, false);
            // The handler is attached to this TrackEntry only, so each attack animation triggers
            // one damage pass when it completes.
            track.Complete += AnimationComplete;
        }
    }

    //建筑物检查攻击
    private bool CheckAttack()
    {
        // Collects every monster inside the configured area, hits each once with the stored damage
        // data, and reports whether any were hit; an unrecognised area type hits nothing and
        // returns false.
        List<MonsterController> monsterList = _Battle.GetMonsterList();
        List<MonsterController> attackList = new List<MonsterController>();
        BuildingAttackCheckTypes checkType = (BuildingAttackCheckTypes)DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "AttackAreaType");
        
        Vector3 thisPos = transform.localPosition;
        if (checkType == BuildingAttackCheckTypes.BACT_Circle)
        {
            // The radius column is read as an int; a monster counts only when strictly closer than
            // it.
            float radius = DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "AttackAreaRedius");
            for (int i = 0; i < monsterList.Count; i++)
            {
                MonsterController mc = monsterList[i];
                float distance = Vector3.Distance(thisPos, mc.GetMonsterHitPos());
                if (distance < radius)
                {
                    attackList.Add(mc);
                }
            }
        }
        else if (checkType == BuildingAttackCheckTypes.BACT_Rectangle)
        {
            int height = DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "AttackAreaHeight");
            int width = DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "AttackAreaWidth");

            // The rectangle is centred on the building: width 200 and height 100 at (500, 340)
            // spans x 400..600 and y 290..390.
            Vector3 halfSize = new Vector3(width * 0.5f, height * 0.5f, 0);
            Vector3 minPos = thisPos - halfSize;
            Vector3 maxPos = thisPos + halfSize;

            for (int i = 0; i < monsterList.Count; i++)
            {
                MonsterController mc = monsterList[i];
                if (Utils.IsInRect(mc.GetMonsterHitPos(), minPos, maxPos))
                {
                    attackList.Add(mc);
                }
            }
        }

        for (int i = 0; i < attackList.Count; i++)
        {
            MonsterController mc = attackList[i];
            if (mc != null)
            {
                mc.Hit(_DamageValue, _DamageCrit, _DamageBuff, _AttackEffect1, _AttackEffect2);
            }
        }
        return attackList.Count > 0;
    }

    //战斗层级深度
    private void AnimationDepth()
    {
        // BADT_Down buildings draw at order 2; others draw at 90, 190 or 290 for the up, middle or
        // down path, and at 0 if the path matched none of these.
        int layer = 0;
        BuildingDepthTypes depthType = (BuildingDepthTypes)DataManager.BuildingDB.GetDataByNameByID<int>(_BuildingID, "ActionDepthType");
        if (depthType == BuildingDepthTypes.BADT_Down)
        {
            layer = 2;
        }
        else
        {
            switch (_PathType)
            {
                case MonsterPathTypes.MPT_UpPath:
                    layer += 90;
                    break;
                case MonsterPathTypes.MPT_MiddlePath:
                    layer += 190;
                    break;
                case MonsterPathTypes.MPT_DownPath:
                    layer += 290;
                    break;
            }
        }
        Renderer render = m_BuildingAnimation.gameObject.GetComponent<Renderer>();
        render.sortingOrder = layer;
    }
}
