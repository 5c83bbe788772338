/*
 * Drives one cannon slot in battle. It subscribes to global events to load the slot's gun, picks
 * the nearest visible monster inside the gun's arc and radius, aims at it, and starts the fire
 * action on each attack interval. When this gun's "fire" event comes back, it spawns bullets or
 * deals direct hits according to the shoot type. It also tracks the destroyed state with a
 * countdown and a paid recovery, the lock and shop hint for empty slots, and the anger and manual
 * skill visuals. `_State` and the global `m_DestroyGun` list tie these paths together: `CS_None`
 * means no gun is loaded, and while a gun is destroyed its ID stays in that list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class AttackController : MonoBehaviour
{
    public int m_SlotIndex;

    public Image m_SkillIcon;
    public Sprite[] m_SkillSp;
    public GameObject m_GunInfo;
    public Text m_GunLevel;
    
    public GameObject m_GunParent;
    public GameObject m_LockParent;
    public GameObject m_Arrow;
    public GameObject m_LockIcon;

    public BattleController m_Battle;

    public GameObject m_ParticleParent;
    public GameObject m_AngerEffectPrefab;

    /// <summary>
    /// Muzzle offset read from the avatar when the gun is loaded; it is added to this slot's local
    /// position to get the spawn point.
    /// </summary>
    private Vector3 firePos = Vector3.zero;

    private GunPipe _GunPipe;
    private GunModel _Gun;
    /// <summary>
    /// `CS_None` means no gun is loaded. Destroy events are ignored in that state, and targeting
    /// and firing run only in `CS_Active`.
    /// </summary>
    private CannonStates _State = CannonStates.CS_None;
    /// <summary>
    /// Z angle in degrees toward the current target, and the base angle given to every bullet.
    /// </summary>
    private float _CannonAngle = 0;
    /// <summary>
    /// Seconds since the last fire action, compared against `AttackRate` in `OpenFire`.
    /// </summary>
    private float _AttackDelta = 0;
    private MonsterController _Target;

    private BufferController _Buff;

    public GameObject m_MonsterSkillEffect;
    public GameObject m_DestroyEffect;
    public GameObject m_DestroyClock;
    public Text m_DestroyClockTime;

    public GameObject[] m_Stars;

    /// <summary>
    /// Whole seconds left on the destroyed-gun clock. `Update` counts it down only for the text
    /// display.
    /// </summary>
    private int _DestroyTime = 0;
    /// <summary>
    /// Fractional seconds accumulated toward the next one-second tick of `_DestroyTime`.
    /// </summary>
    private float _DestroyTimeDelta = 0;

    /// <summary>
    /// Whether this slot last asked to show its attack area, so that the next click hides it
    /// instead.
    /// </summary>
    private bool _ShowAttackAreaFlag = false;

    /// <summary>
    /// Current global particle visibility. It is also applied to the gun avatar whenever the avatar
    /// is shown again.
    /// </summary>
    private bool _ShowParticle = true;

    private GameObject _AngerEffectGo;

    private GunAvatarController _GunAvatar;

    private void Awake()
    {
        // Each of these ten subscriptions is removed in `OnDestroy`, so the global manager no
        // longer calls into this component after it is destroyed.
        Singleton<DelegetManager>.Instance.FireActionComplete += HandleFireComplete;
        Singleton<DelegetManager>.Instance.GunActionEvent += HandleFireEvent;
        Singleton<DelegetManager>.Instance.RefreshGunBySlotIndex += RefreshGunBySlotIndex;
        Singleton<DelegetManager>.Instance.MonsterDead += ClearTarget;
        Singleton<DelegetManager>.Instance.MonsterDestroyCannon += DestroyCannon;
        Singleton<DelegetManager>.Instance.AddBuffToGun += AddBuffByID;
        Singleton<DelegetManager>.Instance.RefreshGun += RefreshGun;
        Singleton<DelegetManager>.Instance.ShowAttackArea += ChangeAttackAreaFlag;
        Singleton<DelegetManager>.Instance.ShowParticle += HandleShowParticle;
        Singleton<DelegetManager>.Instance.RefreshGunLockUI += HandleRefreshGunLockUI;

        _Buff = GetComponent<BufferController>();

        m_DestroyClock.SetActive(false);
        m_SkillIcon.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.FireActionComplete -= HandleFireComplete;
        Singleton<DelegetManager>.Instance.GunActionEvent -= HandleFireEvent;
        Singleton<DelegetManager>.Instance.RefreshGunBySlotIndex -= RefreshGunBySlotIndex;
        Singleton<DelegetManager>.Instance.MonsterDead -= ClearTarget;
        Singleton<DelegetManager>.Instance.MonsterDestroyCannon -= DestroyCannon;
        Singleton<DelegetManager>.Instance.AddBuffToGun -= AddBuffByID;
        Singleton<DelegetManager>.Instance.RefreshGun -= RefreshGun;
        Singleton<DelegetManager>.Instance.ShowAttackArea -= ChangeAttackAreaFlag;
        Singleton<DelegetManager>.Instance.ShowParticle -= HandleShowParticle;
        Singleton<DelegetManager>.Instance.RefreshGunLockUI -= HandleRefreshGunLockUI;    
    }

    private void HandleFireEvent(int gunID, string eventName)
    {
        // Every slot receives every gun's events, so the gun ID filter keeps this slot from
        // shooting for other guns.
        if (_Gun != null && _Gun.ID == gunID && eventName.Equals("fire"))
        {
            switch (_GunPipe.ShootType)
            {
                case ShootTypes.ST_Normal:
                    ShootNormal();
                    break;
                case ShootTypes.ST_Diffuse:
                    ShootDiffuse();
                    break;
                case ShootTypes.ST_HiddenAttackAll:
                    ShootHiddenAttackAll();
                    break;
                case ShootTypes.ST_HiddenAttackOne:
                    ShootHiddenAttackOne();
                    break;
                case ShootTypes.ST_StoneCurve:
                    ShootStoneBullet();
                    break;
                case ShootTypes.ST_SpearCurve:
                    ShootSpearBullet();
                    break;
                case ShootTypes.ST_AxeCurve:
                    ShootAxeBullet();
                    break;
                case ShootTypes.ST_LightningChain:
                    ShootLightningChain();
                    break;
                case ShootTypes.ST_Trap:
                    ShootTrap();
                    break;
                case ShootTypes.ST_Missile:
                    ShootMissile();
                    break;
                default:
                    break;
            }
        }
    }

    private void HandleFireComplete(int gunID)
    {
        if (_Gun != null && _Gun.ID == gunID)
        {

        }
    }

    private void AddBuffByID(int buffID, int slotIndex)
    {
        if (_Gun != null)
        {
            // A slot index of 0 applies the buff to every slot that holds a gun. A positive index
            // applies it only to the matching slot.
            if (slotIndex > 0 && m_SlotIndex == slotIndex)
            {
                _Buff.CreateBuffer(buffID);
            }
            else if (slotIndex == 0)
            {
                _Buff.CreateBuffer(buffID);
            }
        }
    }

    public void OnGunClick()
    {       
        // For an empty slot, only the first slot after the owned guns opens the shop. For example,
        // with 3 guns in the package, only slot 4 reacts.
        if (_Gun == null)
        {
            int cnt = Singleton<PlayerManager>.Instance.GunPackage.Count;
            if (m_SlotIndex == cnt + 1)
            {
                DelegetManager.DoOpenShop(ShopTypes.ST_GunShop);
            }
            return;
        }

        // Clicks are checked in priority order: recovery of a destroyed gun, then the manual skill
        // when anger is full, then toggling the attack area.
        if (_State == CannonStates.CS_Destroy)
        {
            RecoverGunPipe();
            return;
        }

        if (Singleton<GlobalVariableManager>.Instance.m_IsFullAnger 
            && _Gun.ManualSkillID > 0)
        {
            DelegetManager.DoUseManualSkill(_Gun.ManualSkillID);
            return;
        }

        if (_ShowAttackAreaFlag)
        {
            DelegetManager.DoHideAttackArea();
            _ShowAttackAreaFlag = false;
        }
        else
        {
            _ShowAttackAreaFlag = true;
            DelegetManager.DoShowAttackArea(_Gun.ID, m_SlotIndex);
        }
    }

    private void ChangeAttackAreaFlag(int gunID, int slotIndex)
    {
        // Another slot has shown its area, which replaces this one, so the flag is cleared and
        // this slot's next click shows the area again instead of hiding it.
        if (slotIndex != m_SlotIndex)
        {
            _ShowAttackAreaFlag = false; 
        }
    }

    private void RecoverGunPipe()
    {
        // The same price of 5 is formatted into the prompt and then checked and charged in the
        // confirm callback.
        string str = string.Format(DataManager.GetDocText(9), _GunPipe.Name, "5");
        MessageBox.Show(DataManager.GetDocText(1), str, null,
            () =>
            {
                // The timer may have restored the gun while the dialog stood open.
                if (_State != CannonStates.CS_Destroy)
                {
                    return;
                }
                if (Singleton<PlayerManager>.Instance.HasEnoughDiamond(5))
                {
                    Singleton<PlayerManager>.Instance.CostDiamond(5);
                    // This restores the gun without cancelling the pending timer coroutine from
                    // `DestroyCannon`. That coroutine then skips its state reset because `_State`
                    // is no longer `CS_Destroy`.
                    _State = CannonStates.CS_Active;
                    _DestroyTime = 0;

                    m_GunInfo.SetActive(true);
                    m_DestroyClock.SetActive(false);

                    _GunAvatar.gameObject.SetActive(_ShowParticle);
                    _GunAvatar.PlayAction(_GunPipe.IdleAction);

                    if (Singleton<GlobalVariableManager>.Instance.m_DestroyGun.Contains(_Gun.ID))
                    {
                        Singleton<GlobalVariableManager>.Instance.m_DestroyGun.Remove(_Gun.ID);
                    }
                }
                else
                {
                    DelegetManager.DoShowShopAlert(DataManager.GetDocText(100002));
                }
            }
            );
    }

    private void HandleRefreshGunLockUI()
    {
        // Only an empty slot changes here. It shows the lock, and once the wave check passes, the
        // bouncing arrow appears on the next slot to unlock.
        if (_Gun == null)
        {
            m_LockIcon.SetActive(true);
            m_GunInfo.SetActive(false);

            m_GunLevel.text = string.Empty;

            _State = CannonStates.CS_None;

            bool opend = Singleton<PlayerManager>.Instance.PassWave(100101);
            if (opend)
            {
                int cnt = Singleton<PlayerManager>.Instance.GunPackage.Count;
                if (m_SlotIndex == cnt + 1)
                {
                    m_LockParent.SetActive(true);
                    m_Arrow.transform.localPosition = new Vector3(0, 100);
                    // The component is added only if missing, because refresh can run many times
                    // and duplicate effects would stack.
                    if (m_Arrow.GetComponent<PingPangEffect>() == null)
                    {
                        m_Arrow.AddComponent<PingPangEffect>();
                    }
                }
                else
                {
                    m_LockParent.SetActive(false);
                }
            }
            else
            {
                m_LockParent.SetActive(false);
            }
        }
    }

    private void RefreshGun()
    {
        RefreshGunBySlotIndex(m_SlotIndex);
    }

    private void RefreshGunBySlotIndex(int slotIndex)
    {
        if (slotIndex == m_SlotIndex)
        {
            _Gun = Singleton<PlayerManager>.Instance.GetGunBySlotIndex(m_SlotIndex);

            if (_Gun == null)
            {
                HandleRefreshGunLockUI();
                return;
            }

            // A gun still on the destroyed list keeps its hidden avatar and destroyed state, so a
            // refresh cannot revive it before the timer or the recovery does.
            if (Singleton<GlobalVariableManager>.Instance.m_DestroyGun.Contains(_Gun.ID))
            {
                return;
            }

            // The avatar must exist before `PlayAction` and `GetFirePos` below, and `_GunPipe`
            // must be built before the idle action is read from it.
            CreateGunAvatar(_Gun.ID);

            _State = CannonStates.CS_Active;

            m_LockParent.SetActive(false);
            m_LockIcon.SetActive(false);
            m_GunInfo.SetActive(true);

            m_GunLevel.text = _Gun.CurLevel.ToString();
            ShowStars(_Gun.SkillList.Count);
            
            _GunPipe = new GunPipe();
            _GunPipe.Init(_Gun.ID);

            _GunAvatar.PlayAction(_GunPipe.IdleAction);

            firePos = _GunAvatar.GetFirePos();

            // The old anger effect is dropped so that `ShowReleaseSkill` builds a new one and
            // picks the icon for this gun's manual skill.
            if (_AngerEffectGo != null)
            {
                Destroy(_AngerEffectGo); 
            }

            m_SkillIcon.gameObject.SetActive(false);

            // Reapplies the current particle setting to the new avatar, which may need to start
            // hidden.
            HandleShowParticle(_ShowParticle);
        }
    }

    private void CreateGunAvatar(int gunID)
    {
        // Any previous avatar is destroyed first, so each slot has at most one avatar under
        // `m_GunParent`.
        if (_GunAvatar != null)
        {
            Destroy(_GunAvatar.gameObject);
            _GunAvatar = null;

        }

        // The prefab name comes from the gun table's `ActionName` column and is loaded from
        // `Resources` under `Prefabs/Cannon`.
        string actionName = DataManager.GunPipeDB.GetDataByNameByID<string>(gunID, "ActionName");

        GameObject go = Utils.CreatePrefab(Resources.Load(
                string.Format("Prefabs/Cannon/{0}", actionName)) as GameObject, m_GunParent.transform);

        _GunAvatar = go.GetComponent<GunAvatarController>();
        _GunAvatar.transform.localScale = new Vector3(100, 100, 0);
    }

    private void PickEnemy()
    {
        int attackStart = _GunPipe.AttackAreaStart;
        int attackAngle = _GunPipe.AttackAreaAngle;
        float attackRadius = _GunPipe.AttackAreaRadius;

        // With no target, this scans for the nearest monster. With a target, it only checks that
        // the target is still on screen, in the arc and in range, and drops it otherwise.
        if (_Target == null)
        {
            List<MonsterController> monsterList = m_Battle.GetMonsterList();
            for (int i = 0; i < monsterList.Count; i++)
            {
                MonsterController mc = monsterList[i];
                if (!mc.IsVisiable() || !mc.IsInScreen())
                {
                    continue;
                }

                Quaternion rot = Quaternion.LookRotation(Vector3.forward, mc.GetHitPosition() - m_GunParent.transform.position);
                // `LookRotation` with `forward` as the view axis makes the Z Euler angle 0 when
                // the monster is straight above the gun, in the range [0, 360).
                float rotAngle = rot.eulerAngles.z;

                // This is the arc test. For example, with start 0 and angle 180, it accepts angles
                // below 90 or above 270, which is the upper half around the gun.
                if (rotAngle < attackStart + attackAngle - 90 || rotAngle > 270 + attackStart)
                {
                    float distance = Vector3.Distance(mc.GetMonsterHitPos(), transform.localPosition);
                    if (attackRadius > distance)
                    {
                        // The radius shrinks to each accepted distance, so the loop ends holding
                        // the closest monster within the original radius.
                        attackRadius = distance;
                        _Target = mc;
                    }
                }
            }
        }
        else
        {
            if (_Target.IsInScreen())
            {
                Quaternion rot = Quaternion.LookRotation(Vector3.forward, _Target.GetHitPosition() - m_GunParent.transform.position);
                float rotAngle = rot.eulerAngles.z;

                if (rotAngle < attackStart + attackAngle - 90 || rotAngle > 270 + attackStart)
                {
                    float distance = Vector3.Distance(_Target.GetMonsterHitPos(), transform.localPosition);
                    if (distance > attackRadius)
                    {
                        _Target = null;
                    }
                }
                else
                {
                    _Target = null;
                }
            }
            else
            {
                _Target = null;
            }
        }
    }

    private void Update()
    {
        // Anger visuals update before the pause check, so they still follow the anger state while
        // the battle is stopped.
        if (_State == CannonStates.CS_Active)
        {
            ShowReleaseSkill();
        }

        // While any stop request is active, targeting, firing and the destroy clock countdown all
        // pause.
        if (Singleton<GlobalVariableManager>.Instance.m_StopWorking > 0)
        {
            return;
        }

        // Without energy, the gun neither picks targets nor fires, but the destroy clock still
        // counts down.
        if (Singleton<GlobalVariableManager>.Instance.m_HasEngery)
        {
            if (_State == CannonStates.CS_Active)
            {
                PickEnemy();
            }

            if (_Gun != null && _GunPipe != null && _Target != null)
            {
                RotationCannon();

                if (_State == CannonStates.CS_Active)
                {
                    OpenFire();
                }
            }
        }

        if (_DestroyTime > 0)
        {
            _DestroyTimeDelta += Time.deltaTime;
            // The remainder is kept by subtracting 1 rather than resetting to 0, so the displayed
            // clock does not drift across frames.
            if (_DestroyTimeDelta >= 1)
            {
                _DestroyTimeDelta -= 1;
                _DestroyTime --;
                m_DestroyClockTime.text = Utils.FormatTime(_DestroyTime);
            }
        }
    }

    private void RotationCannon()
    {
        // Only rotating guns follow the target. Fixed guns keep their last `_CannonAngle`.
        if (_GunPipe.GunRotation == GunRotates.GR_Rotate && _Target != null)
        {
            Quaternion rot = Quaternion.LookRotation(Vector3.forward, _Target.GetHitPosition() - m_GunParent.transform.position);
            _CannonAngle = rot.eulerAngles.z;
        }
    }

    private void OpenFire()
    {
        _AttackDelta += Time.deltaTime;
        // `AttackRate` is in milliseconds. For example, 500 gives one fire action every 0.5
        // seconds.
        float attackRate = (float)_Gun.AttackRate/ 1000;
        if (_AttackDelta > attackRate)
        {
            // Resetting to 0 discards the time past the threshold, so each interval starts fresh
            // from the moment of firing.
            _AttackDelta = 0;

            // This only starts the fire animation. Bullets come from `HandleFireEvent` when this
            // gun's "fire" event arrives.
            _GunAvatar.FireAction(_Gun.ID);
        }
    }

    private void ShootNormal()
    {
        Vector3 pos = transform.localPosition + firePos;
        // Every column fires the same row of bullets at the cannon angle, and the column index is
        // not used inside the loop.
        for (int i = 0; i < _GunPipe.ShootColumn; i++)
        {
            float angle = _CannonAngle;

            for (int j = 0; j < _GunPipe.ShootBulletNum; j++)
            {
                Bullet bullet = new Bullet(_GunPipe, angle, _Gun);
                Vector3 bulletPos = pos;
                // Bullets spread along X. For example, with `Param1` set to -20, `Param2` set to
                // 20 and 3 bullets, the X offsets are -20, 0 and 20 from the fire point.
                bulletPos.x = _GunPipe.Param1 + j * _GunPipe.Param2 + pos.x;
                DelegetManager.DoShootBullet(bulletPos, bullet);
            }
        }
    }

    private void ShootDiffuse()
    {
        Vector3 pos = transform.localPosition + firePos;
        for (int i = 0; i < _GunPipe.ShootColumn; i++)
        {
            // Each column is fanned by angle. For example, with `Param1` set to -15, `Param2` set
            // to 15 and 3 columns, the angles are -15, 0 and +15 around the cannon angle.
            float angle = _GunPipe.Param1 + _GunPipe.Param2 * i + _CannonAngle;

            for (int j = 0; j < _GunPipe.ShootBulletNum; j++)
            {
                Bullet bullet = new Bullet(_GunPipe, angle, _Gun);
                DelegetManager.DoShootBullet(pos, bullet);
            }
        }
    }

    /// <summary>
    /// Deals an instant hit to every visible on-screen monster in the arc and radius, using the
    /// same test as `PickEnemy`, without spawning a bullet.
    /// </summary>
    private void ShootHiddenAttackAll()
    {
        int attackStart = _GunPipe.AttackAreaStart;
        int attackAngle = _GunPipe.AttackAreaAngle;
        float attackRadius = _GunPipe.AttackAreaRadius;

        List<MonsterController> monsterList = m_Battle.GetMonsterList();
        for (int i = 0; i < monsterList.Count; i++)
        {
            MonsterController mc = monsterList[i];
            if (!mc.IsVisiable() || !mc.IsInScreen())
            {
                continue;
            }

            Quaternion rot = Quaternion.LookRotation(Vector3.forward, mc.GetHitPosition() - m_GunParent.transform.position);
            float rotAngle = rot.eulerAngles.z;

            if (rotAngle < attackStart + attackAngle - 90 || rotAngle > 270 + attackStart)
            {
                float distance = Vector3.Distance(mc.GetMonsterHitPos(), transform.localPosition);
                if (attackRadius > distance)
                {
                    mc.Hit(_Gun.Attack, _Gun.GetCrit(), _Gun.GetElementBuff(), _GunPipe.AttackEffect1, _GunPipe.AttackEffect2);
                }
            }
        }
    }

    private void ShootHiddenAttackOne()
    {
        // The curve, lightning, trap and missile shots below all require a visible target.
        // Otherwise the fire event is ignored.
        if (_Target != null && _Target.IsVisiable())
        {
            _Target.Hit(_Gun.Attack, _Gun.GetCrit(), _Gun.GetElementBuff(), _GunPipe.AttackEffect1, _GunPipe.AttackEffect2);
        }
    }

    private void ShootStoneBullet()
    {
        if (_Target != null && _Target.IsVisiable())
        {
            Bullet bullet = new Bullet(_GunPipe, _CannonAngle, _Gun);
            DelegetManager.DoShootCurveBullet(this, bullet, _Target, ShootTypes.ST_StoneCurve);
        }
    }

    private void ShootSpearBullet()
    {
        if (_Target != null && _Target.IsVisiable())
        {
            Bullet bullet = new Bullet(_GunPipe, _CannonAngle, _Gun);
            DelegetManager.DoShootCurveBullet(this, bullet, _Target, ShootTypes.ST_SpearCurve);
        }

    }

    private void ShootAxeBullet()
    {
        if (_Target != null && _Target.IsVisiable())
        {
            Bullet bullet = new Bullet(_GunPipe, _CannonAngle, _Gun);
            DelegetManager.DoShootCurveBullet(this, bullet, _Target, ShootTypes.ST_AxeCurve);
        }
    }

    private void ShootLightningChain()
    {
        if (_Target != null && _Target.IsVisiable())
        {
            Bullet bullet = new Bullet(_GunPipe, _CannonAngle, _Gun);
            DelegetManager.DoShootLightning(this, bullet, _Target, firePos);
        }

    }

    private void ShootTrap()
    {
        if (_Target != null && _Target.IsVisiable())
        {
            Bullet bullet = new Bullet(_GunPipe, _CannonAngle, _Gun);
            DelegetManager.DoShootTrapBullet(this, _Target, bullet, _GunPipe.TrapID);
        }
    }

    private void ShootMissile()
    {
        if (_Target != null && _Target.IsVisiable())
        {
            Vector3 pos = transform.localPosition + firePos;
            Bullet bullet = new Bullet(_GunPipe, _CannonAngle, _Gun);
            DelegetManager.DoShootMissile(pos, bullet, _Target);
        }

    }

    private void ClearTarget(MonsterController mc)
    {
        // The target is matched by `MonsterIndex`, so any dying monster with the same index clears
        // it.
        if (_Target != null && mc != null && _Target.MonsterIndex == mc.MonsterIndex)
        {
            _Target = null;
            // A destroyed gun stays destroyed, and only other states return to active.
            if (_State != CannonStates.CS_Destroy)
            {
                _State = CannonStates.CS_Active;
            }
        }
    }

    private void DestroyCannon(int slotIndex, int unlockTime, Vector3 startPos)
    {
        // This is ignored for empty slots. An already destroyed gun is hit again, which restarts
        // its countdown.
        if (slotIndex == m_SlotIndex && _State != CannonStates.CS_None)
        {
            GameObject go = Instantiate(m_MonsterSkillEffect);
            startPos.z = 0;
            go.transform.localPosition = startPos;

            // The skill effect flies to the cannon in 0.5 seconds. The destroyed state is applied
            // only when it arrives.
            Tweener tweener = go.transform.DOLocalMove(transform.position, 0.5f)
                .SetEase(Ease.Linear);
            tweener.OnComplete(
                () => {
                    Destroy(go);

                    if (_AngerEffectGo != null)
                    {
                        Destroy(_AngerEffectGo);
                    }

                    GameObject bulletWindow = GameObject.FindGameObjectWithTag("BulletWindow");
                    GameObject effectGo = Instantiate(m_DestroyEffect);
                    effectGo.transform.SetParent(bulletWindow.transform);
                    effectGo.transform.localPosition = transform.localPosition + new Vector3(0, 50);
                    effectGo.transform.localScale = new Vector3(1.8f, 1.8f, 1.8f);

                    m_SkillIcon.gameObject.SetActive(false);

                    _GunAvatar.gameObject.SetActive(false);

                    _State = CannonStates.CS_Destroy;
                    _DestroyTime = unlockTime;
                    m_DestroyClockTime.text = Utils.FormatTime(_DestroyTime);
                    m_DestroyClock.SetActive(true);
                    
                    m_GunInfo.SetActive(false);

                    if (!Singleton<GlobalVariableManager>.Instance.m_DestroyGun.Contains(_Gun.ID))
                    {
                        Singleton<GlobalVariableManager>.Instance.m_DestroyGun.Add(_Gun.ID);
                    }
                });

            // Cancelling earlier coroutines drops the restore timer from a previous hit, so only
            // the newest countdown can reactivate the gun.
            StopAllCoroutines();
            // The extra 0.5 seconds covers the flight tween, so the restore lands `unlockTime`
            // seconds after the gun visibly breaks.
            StartCoroutine(Utils.DelayFunction(unlockTime + 0.5f, () => 
            {         
                // The check skips the reset if the gun was already recovered with diamonds, while
                // the clock and info UI are reset either way.
                if (_State == CannonStates.CS_Destroy)
                {
                    _State = CannonStates.CS_Active;

                    _GunAvatar.gameObject.SetActive(_ShowParticle);
                    _GunAvatar.PlayAction(_GunPipe.IdleAction);

                    if (Singleton<GlobalVariableManager>.Instance.m_DestroyGun.Contains(_Gun.ID))
                    {
                        Singleton<GlobalVariableManager>.Instance.m_DestroyGun.Remove(_Gun.ID);
                    }
                }

                _DestroyTime = 0;
                m_DestroyClock.SetActive(false);
                m_GunInfo.SetActive(true);               
            }));
        }
    }

    public Vector3 GetFirePos()
    {
        // This is a point in the parent's local space, used by the bullet spawns in this slot.
        return transform.localPosition + firePos;
    }

    public Vector3 GetFirePosition()
    {
        // Converts through the parent because `localPosition` is relative to it, which gives a
        // world-space fire point.
        return transform.parent.TransformPoint(GetFirePos());
    }

    public CannonStates State
    {
        get { return _State; }
    }

    private void GunLevelUp(int slotIndex)
    {
        // This reloads the slot's gun to update its level and stars, then runs the full refresh,
        // which also rebuilds the avatar.
        if (m_SlotIndex == slotIndex && _State != CannonStates.CS_None)
        {
            _Gun = Singleton<PlayerManager>.Instance.GetGunBySlotIndex(m_SlotIndex);
            m_GunLevel.text = _Gun.CurLevel.ToString();
            ShowStars(_Gun.SkillList.Count);
            RefreshGunBySlotIndex(slotIndex);
        }
    }

    public GunModel GetGun()
    {
        return _Gun;
    }

    private void ShowReleaseSkill()
    {
        // Effects show only while anger is full and particles are enabled. Otherwise any existing
        // effect is removed together with the skill icon.
        if (Singleton<GlobalVariableManager>.Instance.m_IsFullAnger && _ShowParticle)
        {
            if (_Gun != null && _Gun.ManualSkillID > 0 && _AngerEffectGo == null)
            {
                _AngerEffectGo = Utils.CreatePrefab(m_AngerEffectPrefab, m_ParticleParent.transform);
                _AngerEffectGo.transform.localPosition = new Vector3(0, 50);
                m_SkillIcon.gameObject.SetActive(true);

                string skillIcon = DataManager.ManualSkillDB.GetDataByNameByID<string>(_Gun.ManualSkillID, "SkillIcon");
                for (int i = 0; i < m_SkillSp.Length; i++)
                {
                    Sprite sp = m_SkillSp[i];
                    // The sprite is matched by name against the skill table's icon and reassigned
                    // only when the shown sprite differs.
                    if (sp.name == skillIcon && m_SkillIcon.sprite.name != skillIcon)
                    {
                        m_SkillIcon.sprite = sp;
                        break;
                    }
                }
            }
        }
        else
        {
            if (_AngerEffectGo != null)
            {
                Destroy(_AngerEffectGo);
                m_SkillIcon.gameObject.SetActive(false);
            }
        }
    }

    private void ShowStars(int skillCount)
    {
        for (int i = 0; i < m_Stars.Length; i ++ )
        {
            // The first `skillCount` stars are lit. For example, 2 skills with 5 stars lights
            // stars 0 and 1.
            if (i < skillCount)
            {
                m_Stars[i].SetActive(true);
            }
            else
            {
                m_Stars[i].SetActive(false);
            }
        }
    }

    private void HandleShowParticle(bool flag)
    {
        _ShowParticle = flag;
        if (_AngerEffectGo != null)
        {
            _AngerEffectGo.SetActive(flag);
        }

        // The avatar is toggled only in `CS_Active`, so a destroyed gun's hidden avatar is not
        // shown by this setting.
        if (_State == CannonStates.CS_Active && _GunAvatar != null)
        {
            _GunAvatar.gameObject.SetActive(flag);
        }
    }
}
