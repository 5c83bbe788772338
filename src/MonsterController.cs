/*
 * Drives one lane monster in a Spine-animated battle. It sets the monster up from its data ID,
 * walks it back and forth between x -320 and 320, takes bullet hits and area heals, damage or
 * buffs, fires skills from tables and, on death, drops rewards and reports itself. Setup (SetData
 * or SetDataBySummon, both through InitData) must run after OnEnable, which caches the BoxCollider
 * that InitData sizes. Each frame Update checks the skill triggers and then moves the monster
 * unless a skill bar, freeze, stun or stop holds it. A skill goes through PrepareSkillAttack and a
 * skill time bar, then waits for a MonsterSkillAttack or CancelSkillAttack event carrying this
 * monster's index; the skill clip's completion callback applies the effect.
 */
using UnityEngine;
using DG.Tweening;
using Spine;
using System;

public class MonsterController : MonoBehaviour
{
	public SkeletonAnimation m_MonsterAnimation;
	public GameObject m_EffectPrefab;
	public HpBarController m_HpBar;
	public GameObject m_SkillTimePrefab;
	public GameObject m_DropPrefab;
	public GameObject m_HpEffectPrefab;

	/// <summary>
	/// The hit, hp-bar and collider anchors are bone positions scaled by 100 for the right-facing
	/// pose; the Get... helpers mirror their x when the monster faces left.
	/// </summary>
	private Vector3 _HitPos = Vector3.zero;
	private Vector3 _HpPos = Vector3.zero;
	private Vector3 _ColliderPos = Vector3.zero;
	private Vector3 _ColliderSize = Vector3.zero;
	private BoxCollider _Box;

	private int _SkillTime = 0;
	/// <summary>
	/// Number of the current pass across the lane: InitData sets it to 1 and Reverse adds one at
	/// each turn. CheckWalkPosition compares it with the configured pass numbers.
	/// </summary>
	private int _WalkCount = 0;
	/// <summary>
	/// Number shown by the active invincible skill; 0 means none. CancelInvincible only ends
	/// invincibility when the event carries this same number.
	/// </summary>
	private int _InvincibleNumber = 0;
	private MonsterPathTypes _PathType;

	private bool _IceFlag = false;
	private bool _ThunderFlag = false;
	/// <summary>
	/// Set while a skill is charging or a mount plays its fall. It keeps CanMove false and stops
	/// the freeze and stun handlers from replacing the clip.
	/// </summary>
	private bool _StopFlag = false;
	/// <summary>
	/// Each of these skill triggers fires once and is then disarmed; ReleaseSkill and
	/// CancelSkillAttack re-arm the area trigger.
	/// </summary>
	private bool _WalkCountCanUseSkill = true;
	private bool _HpPercentCanUseSkill = true;

	/// <summary>
	/// Drop multiplier; only values above 0 change the drop count.
	/// </summary>
	private int _DoubleDrop = 0;

	private Monster _Monster;
	private int _MonsterIndex;
    /// <summary>
    /// Base sorting order: index minus 10000, plus 100, 200 or 300 by path; 50 more while facing
    /// left.
    /// </summary>
    private int _OrderNumber;

    /// <summary>
    /// Non-null from PrepareSkillAttack until the skill is released or cancelled; while it exists
    /// the monster does not move.
    /// </summary>
    private MonsterSkillTimeBarController _SkillTimeBar;

	/// <summary>
	/// 1 or 2, picked for each invincible skill to choose the effect variant name.
	/// </summary>
	private int _InvinciblePos;
	/// <summary>
	/// _SkillDelta limits the hp and area checks to one every 0.5 s; _SkillTimeDelta counts up to
	/// _SkillTimeStep seconds for the timed skill.
	/// </summary>
	private float _SkillDelta;
	private float _SkillTimeDelta;
	private float _SkillTimeStep;
	/// <summary>
	/// ID of the pending skill. 0 means none, which is what lets UseSkill look for a new one.
	/// </summary>
	private int _SkillID;

	/// <summary>
	/// Parallel lists parsed from UseSkillArea and UseSkillNum. Used entries are blanked so each
	/// one fires once.
	/// </summary>
	private string[] _AreaArray;
	private string[] _NumArray;

	private Renderer _AnimRender;

	/// <summary>
	/// True when the monster is cleared because the battle was lost; Death then skips rewards and
	/// DeathMovie skips the death clip.
	/// </summary>
	private bool _BattleLose = false;

	/// <summary>
	/// Ground ring created for every type except Normal. It is kept so Reverse can reorder it and
	/// Death can destroy it.
	/// </summary>
	private EffectController _FootCircle;

	#region  event

	/// <summary>
	/// Subscribes to the shared event hub. Each handler filters by monster index or area type
	/// itself, so every enabled monster hears every event; OnDisable removes the same seven
	/// handlers.
	/// </summary>
	void OnEnable()
	{
		Singleton<DelegetManager>.Instance.CancelMonsterSkill += CancelInvincible;
		Singleton<DelegetManager>.Instance.CancelSkillAttack += CancelSkillAttack;
		Singleton<DelegetManager>.Instance.ClearMonster += ClearMonster;

		Singleton<DelegetManager>.Instance.MonsterTreatment += BackBlood;
		Singleton<DelegetManager>.Instance.MonsterHurt += HurtBlood;
		Singleton<DelegetManager>.Instance.AddBuffToMonster += AddMonsterBuff;
		Singleton<DelegetManager>.Instance.MonsterSkillAttack += ReleaseSkill;

		// Cached here, so InitData, which sets the box's center and size, can only run once the
		// object has been enabled.
		_Box = this.GetComponent<BoxCollider> ();
	}

	void OnDisable()
	{
		Singleton<DelegetManager>.Instance.CancelMonsterSkill -= CancelInvincible;
		Singleton<DelegetManager>.Instance.CancelSkillAttack -= CancelSkillAttack;
		Singleton<DelegetManager>.Instance.ClearMonster -= ClearMonster;

		Singleton<DelegetManager>.Instance.MonsterTreatment -= BackBlood;
		Singleton<DelegetManager>.Instance.MonsterHurt -= HurtBlood;
		Singleton<DelegetManager>.Instance.AddBuffToMonster -= AddMonsterBuff;
		Singleton<DelegetManager>.Instance.MonsterSkillAttack -= ReleaseSkill;
	}

	/// <summary>
	/// Runs when a non-looping clip started with this handler attached finishes, and picks the
	/// follow-up by the clip that is now playing.
	/// </summary>
	void MonsterAnimationComplete (Spine.AnimationState state, int trackIndex, int loop)
	{
		// Skill clip finished: apply the skill, shake the UI for bosses and resume walking.
		if (m_MonsterAnimation.AnimationName == _Monster.SkillAction)
		{
			// When frozen or stunned the skill effect is skipped and the animation is left as is,
			// but _StopFlag and _SkillID still clear; CanMove stays false through the ice or
			// thunder flag.
			if (!_IceFlag && !_ThunderFlag)
			{
				SkillAttack ();
				if (_Monster.MonsterType == MonsterTypes.MT_Boss)
				{
					DelegetManager.DoShakeGameObject(ShakeTypes.ST_ShakeUI);
				}

				state.SetAnimation (0, _Monster.WalkAction (), true);
			}

			// Clearing _SkillID lets UseSkill pick the next skill; SkillAttack also zeroes it, but
			// this covers the frozen path that skipped SkillAttack.
			_StopFlag = false;
			_SkillID = 0;
		}
		else if (m_MonsterAnimation.AnimationName == _Monster.MountDeathAction() && _Monster.MonsterType == MonsterTypes.MT_Mount)
		{
			// Mount fall clip finished: the mount gets back up, idling if frozen or stunned,
			// otherwise walking with buff 10011 added.
			if (_IceFlag || _ThunderFlag)
			{
				state.SetAnimation (0, _Monster.IdleAction (), true);
			}
			else
			{
				state.SetAnimation (0, _Monster.WalkAction (), true);
				AddBufferToMonster (10011);
			}

			_StopFlag = false;
		}
		else if (m_MonsterAnimation.AnimationName == _Monster.DeathAction())
		{
			// Plain death clip finished: complete the death.
			Death ();
		}
		else if (m_MonsterAnimation.AnimationName == _Monster.DeathSkillAction)
		{
			// Death-skill clip: draw a skill from the death group and apply it before the monster
			// is removed.
			_SkillID = Singleton<DropGroupManager>.Instance.GetRandomId (_Monster.SkillGroupDeath);
			SkillAttack ();
			Death ();
		}
	}

	void ClearMonster (bool flag)
	{
		// true means the battle was lost, which skips rewards and the death clip.
		_BattleLose = flag;

		DeathMovie ();
	}

    #endregion

	public void ClearData()
	{
		// With the data dropped, IsVisiable, CanMove, Move and CancelInvincible treat the
		// controller as empty.
		_Monster = null;
	}

    /// <summary>
    /// Sets up a summoned monster next to its summoner at pos, facing direct. offset picks the path
    /// and whether the monster is shifted left or right by its Distance. Example: MSBO_DownRight
    /// with Distance 60 and pos.x 100 gives x 160 on the down path, y 260.
    /// </summary>
    public void SetDataBySummon(int monsterID, Vector3 pos, int direct, int index, MonsterSummonBornOffset offset)
    {
        _MonsterIndex = index;

        _Monster = new Monster();
        _Monster.Init(monsterID);
		// Direction is set before InitData so the hp-bar and collider anchors computed there are
		// already mirrored for it.
		_Monster.Direction = direct;

        if (!m_HpBar.gameObject.activeInHierarchy)
        {
            m_HpBar.gameObject.SetActive(true);
        }
		m_HpBar.InitHpBar(_Monster.HpBarLength);

		switch (offset)
		{
		case MonsterSummonBornOffset.MSBO_Up:
			_PathType = MonsterPathTypes.MPT_UpPath;
			break;
		case MonsterSummonBornOffset.MSBO_Down:
			_PathType = MonsterPathTypes.MPT_DownPath;
			break;
		case MonsterSummonBornOffset.MSBO_Left:
			pos.x -= _Monster.Distance;
			_PathType = MonsterPathTypes.MPT_MiddlePath;
			break;
		case MonsterSummonBornOffset.MSBO_Right:
			pos.x += _Monster.Distance;
			_PathType = MonsterPathTypes.MPT_MiddlePath;
			break;
		case MonsterSummonBornOffset.MSBO_DownLeft:
			pos.x -= _Monster.Distance;
			_PathType = MonsterPathTypes.MPT_DownPath;
			break;
		case MonsterSummonBornOffset.MSBO_DownRight:
			pos.x += _Monster.Distance;
			_PathType = MonsterPathTypes.MPT_DownPath;
			break;
		case MonsterSummonBornOffset.MSBO_UpLeft:
			pos.x -= _Monster.Distance;
			_PathType = MonsterPathTypes.MPT_UpPath;
			break;
		case MonsterSummonBornOffset.MSBO_UpRight:
			pos.x += _Monster.Distance;
			_PathType = MonsterPathTypes.MPT_UpPath;
			break;
		}

		InitData (ref pos, 0);

		// Facing left takes the same y shift of -20 and sorting offset of +50 that Reverse applies
		// at a turn.
		if (_Monster.Direction < 0)
		{
			m_MonsterAnimation.skeleton.FlipX = true;
			pos.y -= 20.0f;
            _AnimRender.sortingOrder = _OrderNumber + 50;
		}
        this.transform.localPosition = pos;
    }

	/// <summary>
	/// Sets up a spawned monster off the left edge on the given path. Example: Distance 60 and
	/// preDistance 100 give x = -(60 + 100 + 320) = -480; with preDistance 0 the same monster
	/// starts at -380.
	/// </summary>
	public void SetData(int monsterID, int preDistance, MonsterPathTypes type, int index, int delayAnim)
    {
        _PathType = type;
		_MonsterIndex = index;

        _Monster = new Monster();
        _Monster.Init(monsterID);

        if (!m_HpBar.gameObject.activeInHierarchy)
        {
            m_HpBar.gameObject.SetActive(true);
        }
        m_HpBar.InitHpBar(_Monster.HpBarLength);

        Vector3 pos = Vector3.zero;

        if (preDistance > 0)
        {
            pos.x = -(_Monster.Distance + preDistance + 320);
        }
        else
        {
            pos.x = -(_Monster.Distance + 320);
        }

		InitData (ref pos, delayAnim);
        this.transform.localPosition = pos;

		CreateFootCircle ();
    }

	/// <summary>
	/// Resets per-life state, places the monster on its path row and reads anchors from the
	/// skeleton. pos.y is written here by path, so callers set pos.x before the call and assign the
	/// position after it.
	/// </summary>
	private void InitData(ref Vector3 pos, int delayAnim)
	{
		_WalkCount = 1;

		_BattleLose = false;

		// Example: index 10005 on the middle path gives order 205. Lower paths draw above upper
		// ones, and later indices draw above earlier ones on the same path.
		_OrderNumber = _MonsterIndex - 10000;
		switch (_PathType)
		{
		case MonsterPathTypes.MPT_UpPath:
			_OrderNumber += 100;
			pos.y = 400;
			break;
		case MonsterPathTypes.MPT_MiddlePath:
			_OrderNumber += 200;
			pos.y = 330;
			break;
		case MonsterPathTypes.MPT_DownPath:
			_OrderNumber += 300;
			pos.y = 260;
			break;
		default:
			break;
		}

		m_MonsterAnimation.gameObject.SetActive (true);
		m_MonsterAnimation.state.SetAnimation (0, _Monster.WalkAction (), true);
		_AnimRender = m_MonsterAnimation.gameObject.GetComponent<Renderer>();
		_AnimRender.sortingOrder = _OrderNumber;

		// Boss and Normal monsters use their own bone names; every other type keeps the first set.
		string hitName = "beigongji_zhong";
		string hpName = "xuetiao_zhong";
		string colliderName = "pengzhuang_zhong";
		if (_Monster.MonsterType == MonsterTypes.MT_Boss)
		{
			colliderName = "pengzhuang_da";
			hitName = "beigongji_da";
			hpName = "xuetiao_da";
		}
		else if (_Monster.MonsterType == MonsterTypes.MT_Normal)
		{
			colliderName = "pengzhuang_xiao";
			hitName = "beigongji_xiao";
			hpName = "xuetiao_xiao";
		}

		// Bone positions are multiplied by 100 to get local offsets; the skeleton must contain
		// each named bone.
		Bone hitBone = m_MonsterAnimation.skeleton.FindBone (hitName);
		_HitPos = new Vector3 (hitBone.x * 100, hitBone.y * 100, 0);

		Bone hpBone = m_MonsterAnimation.skeleton.FindBone (hpName);
		_HpPos = new Vector3 (hpBone.x * 100, hpBone.y * 100, 0);
		m_HpBar.SetSliderPosition (GetMonsterHpPos());

		Bone colliderBone = m_MonsterAnimation.skeleton.FindBone (colliderName);
		_ColliderPos = new Vector3 (colliderBone.x * 100, colliderBone.y * 100, 0);
		// The collider bone's scale is used as the box size.
		_ColliderSize = new Vector3 (colliderBone.ScaleX, colliderBone.scaleY, 0);

		_Box.center = GetMonsterColliderPos ();
		_Box.size = _ColliderSize;

		// Reset first so a reused controller drops entries left over from an earlier monster.
		_AreaArray = new string[0];
		_NumArray = new string[0];
		if (_Monster.HasSkillGroupID())
		{
			if (_Monster.UseSkillArea.Length > 0)
			{
				_AreaArray = _Monster.UseSkillArea.Split (';');
				_NumArray = _Monster.UseSkillNum.Split (';');
			}

			// _SkillTimeStep is the timed skill's interval in seconds.
			if (_Monster.UseSkillTime > 0)
			{
				_SkillTimeStep = _Monster.UseSkillTime * 1.0f;
			}
		}
	}

	#region Update move controller

	/// <summary>
	/// A global stop counter above 0 pauses skills and movement for all monsters. Skills are
	/// checked before moving, so a skill prepared this frame already blocks the move through
	/// CanMove.
	/// </summary>
	void Update ()
	{
		if (Singleton<GlobalVariableManager>.Instance.m_StopWorking > 0)
		{
			return;
		}

		if (IsVisiable ())
		{
			UseSkill ();
		}

		if (CanMove ())
		{
			Move ();
		}
	}

	public void Move ()
	{
		if (_Monster != null)
		{
			// Speed is scaled by 0.0001 per second, so speed 20000 moves 2 units a second; the
			// sign of Direction sets left or right.
			this.transform.Translate(_Monster.Speed * _Monster.Direction * Time.deltaTime * 0.0001f, 0, 0);

            // Checked after every step so the monster turns in the frame it passes the edge.
            Reverse ();
		}
	}

	void DeathMovie()
	{
		RemoveBuffs ();

		// Zero hp and MS_Dead make Hurt, IsVisiable and CanMove ignore the monster from here on.
		_Monster.CurHp = 0;

		if (_Monster.MonsterType == MonsterTypes.MT_Boss)
		{
			Singleton<PlayerManager>.Instance.KillBossID = _Monster.ID;
		}

        m_HpBar.gameObject.SetActive(false);
		_Monster.State = MonsterStates.MS_Dead;

		// A lost battle removes the monster at once. Otherwise the death or death-skill clip plays
		// and MonsterAnimationComplete calls Death when it ends.
		if (_BattleLose)
		{
			Death();
		}
		else
		{
			string action = _Monster.DeathAction ();
			if (_Monster.UseSkillDeath)
			{
				action = _Monster.DeathSkillAction;
			}

			TrackEntry trackEntry = m_MonsterAnimation.state.SetAnimation (0, action, false);
			trackEntry.Complete += MonsterAnimationComplete;
		}
	}

	void Death()
	{
		// Rewards, anger and kill counts only apply to monsters killed in play.
		if (!_BattleLose)
		{
			DropAward ();
			DelegetManager.DoAddAnger(_Monster.AddAnger);
			Singleton<PlayerManager>.Instance.AddCondition (AchieveCompleteTypes.AT_KillMonsterCount);
			Singleton<PlayerManager>.Instance.AddTodayCondation (AchieveCompleteTypes.AT_KillMonsterCount);
		}

		m_MonsterAnimation.skeleton.FlipX = false;

		DestroySkillTimeBar ();

		// true includes inactive children, so effects hidden along with the monster are destroyed
		// too.
		EffectController[] effects = this.gameObject.GetComponentsInChildren<EffectController>(true);
		for (int i = 0; i < effects.Length; i++)
		{
			Destroy(effects[i].gameObject);
		}

		if (_FootCircle != null)
		{
			Destroy (_FootCircle.gameObject);
			_FootCircle = null;
		}

		// If the monster dies while invincible, the invincible count published for it is cleared.
		if (_InvincibleNumber > 0)
		{
			DelegetManager.DoMonsterSkillNumber (_InvincibleNumber, false);
			Singleton<GlobalVariableManager>.Instance.m_MonsterSkillNumber = 0;
		}

		m_MonsterAnimation.gameObject.SetActive (false);
		// Reported last, after effects and visuals are gone.
		DelegetManager.DoMonsterDead (this);
	}

	/// <summary>
	/// DropItemGroup and DropNumber are ';'-separated lists matched by position. Example: groups
	/// "501;502" with counts "10;1" and DoubleDrop 2 draw one item from each group and drop 20 and
	/// 2 of them. A group that draws an id of 0 or less drops nothing.
	/// </summary>
	void DropAward()
	{
		string[] dropGroup = _Monster.DropItemGroup.Split (';');
		string[] dropNumber = _Monster.DropNumber.Split (';');

		if (_Monster.MonsterType == MonsterTypes.MT_Boss)
		{
			// Boss drops are recorded afresh for each boss kill.
			Singleton<GlobalVariableManager>.Instance.m_BossDrop.Clear ();
		}

		for (int i = 0; i < dropGroup.Length; i++)
		{
			if (string.IsNullOrEmpty(dropGroup[i]))
				continue;
			
			int groupID = Convert.ToInt32 (dropGroup [i]);
			int dropProductID  = Singleton<DropGroupManager>.Instance.GetRandomId (groupID);
			if (dropProductID > 0)
			{
				int dropCount = Convert.ToInt32(dropNumber[i]);
				if (DoubleDrop > 0)
				{
					dropCount *= DoubleDrop;
				}

				ItemTypes productType = (ItemTypes)DataManager.ItemDB.GetDataByNameByID<int>(dropProductID, "ItemType");

				if (productType == ItemTypes.IT_Gold)
				{
					DropGold (dropProductID, dropCount);
				}
				else
				{
					DropItem (dropProductID, productType, dropCount);
				}

				if (_Monster.MonsterType == MonsterTypes.MT_Boss)
				{
					Singleton<GlobalVariableManager>.Instance.m_BossDrop.Add (dropProductID, dropCount);
				}
			}
		}
	}

	/// <summary>
	/// Spawns GetDropNumber coins carrying value 0, then one more carrying the whole amount. The
	/// number of coins on screen depends on the monster type, while the total value stays price.
	/// </summary>
	void DropGold(int itemID, int price)
	{
		int dropNumber = GetDropNumber (_Monster.MonsterType);
		for (int i = 0; i < dropNumber; i++)
		{
			GameObject dropItem = Utils.CreatePrefab (m_DropPrefab, this.transform.parent);
			dropItem.transform.localPosition = GetMonsterHitPos();
			DropItemController controller = dropItem.GetComponent<DropItemController> ();
			controller.DropSomthing (0, ItemTypes.IT_Gold, this.transform.localPosition.y, itemID);
		}

		GameObject goldItem = Utils.CreatePrefab (m_DropPrefab, this.transform.parent);
		goldItem.transform.localPosition = GetMonsterHitPos();
		DropItemController goldController = goldItem.GetComponent<DropItemController> ();
		goldController.DropSomthing (price, ItemTypes.IT_Gold, this.transform.localPosition.y, itemID);
	}

	void DropItem(int itemID, ItemTypes type, int price)
	{
		GameObject dropItem = Utils.CreatePrefab (m_DropPrefab, this.transform.parent);
		dropItem.transform.localPosition = GetMonsterHitPos ();
		DropItemController controller = dropItem.GetComponent<DropItemController> ();
		controller.DropSomthing (price, type, this.transform.localPosition.y, itemID);
	}

	/// <summary>
	/// Integer Random.Range excludes its upper bound, so a Boss gives 10 to 14, Elite and Mount
	/// give 2 or 3, Normal gives 1, and any other type gives 0.
	/// </summary>
	int GetDropNumber(MonsterTypes type)
	{
		int number = 0;

		switch (type)
		{
		case MonsterTypes.MT_Boss:
			number = UnityEngine.Random.Range (10, 15);
			break;
		case MonsterTypes.MT_Elite:
			number = UnityEngine.Random.Range (2, 4);
			break;
		case MonsterTypes.MT_Mount:
			number = UnityEngine.Random.Range (2, 4);
			break;
		case MonsterTypes.MT_Normal:
			number = 1;
			break;
		}

		return number;
	}

	/// <summary>
	/// Turns the monster when the point Distance ahead of it passes x 320 or -320; with Distance 50
	/// facing right, it turns once pos.x exceeds 370. A turn flips the skeleton, mirrors the hp bar
	/// and collider and counts a new pass. It also shifts the monster 20 down when it turns to face
	/// left or 20 up when it turns to face right, and moves its sorting order between
	/// _OrderNumber+50 and _OrderNumber, keeping the ring one below.
	/// </summary>
	public void Reverse ()
	{
        Vector3 pos = this.transform.localPosition;

		if (_Monster.Direction == 1 && pos.x - _Monster.Distance > 320)
		{
            m_MonsterAnimation.skeleton.FlipX = true;
			_Monster.Direction = -1;

			m_HpBar.SetSliderPosition (GetMonsterHpPos ());
			_Box.center = GetMonsterColliderPos ();

			_WalkCount++;

			pos.y -= 20.0f;
			this.transform.localPosition = pos;

			_AnimRender.sortingOrder = _OrderNumber + 50;
			if (_FootCircle != null)
			{
				_FootCircle.ChangeOrder (_OrderNumber+50-1);
			}
		}
		else if (_Monster.Direction == -1 && pos.x + _Monster.Distance < -320)
		{
			m_MonsterAnimation.skeleton.FlipX = false;
			_Monster.Direction = 1;

			m_HpBar.SetSliderPosition (GetMonsterHpPos ());
			_Box.center = GetMonsterColliderPos ();

			_WalkCount++;

			pos.y += 20.0f;
			this.transform.localPosition = pos;

			_AnimRender.sortingOrder = _OrderNumber;
			if (_FootCircle != null)
			{
				_FootCircle.ChangeOrder (_OrderNumber-1);
			}
        }
    }

	/// <summary>
	/// Damage only applies while MS_Live, so invincible, hidden and dead monsters take nothing;
	/// negative damage heals, capped at full hp. Returns true when a number should be shown: a hit
	/// or heal that leaves the monster alive, or a killing blow. It returns false for 0 damage and
	/// for a mount's first fall.
	/// </summary>
	bool Hurt(int damage)
	{
		bool flag = false;
		if (_Monster.State == MonsterStates.MS_Live)
		{
			if (damage == 0)
			{
				return flag;
			}

			_Monster.CurHp -= damage;
			if (_Monster.CurHp > _Monster.Hp)
			{
				_Monster.CurHp = _Monster.Hp;
			}

			if (_Monster.CurHp <= 0)
			{
				// A mount's first lethal hit knocks it down instead: hp is refilled, _StopFlag
				// halts it and the death clip plays, and the clip's completion lets it walk on.
				// The next lethal hit kills it.
				if (_Monster.MonsterType == MonsterTypes.MT_Mount && !_Monster.FallDown)
				{
					TrackEntry trackEntry = m_MonsterAnimation.state.SetAnimation (0, _Monster.DeathAction(), false);
					trackEntry.Complete += MonsterAnimationComplete;

					_Monster.FallDown = true;

					_Monster.CurHp = _Monster.Hp;

					_StopFlag = true;

					m_HpBar.SetSliderValue(1.0f);
				}
				else
				{
					DeathMovie ();
					m_HpBar.SetSliderValue(0);

					flag = true;
				}
			}
			else
			{
				flag = true;
				// Example: 300 of 1200 hp sets the bar to 0.25.
				m_HpBar.SetSliderValue (_Monster.CurHp / (_Monster.Hp * 1.0f));
			}
		}
		return flag;
	}

    /// <summary>
    /// Shows a buff-damage number when Hurt reports one.
    /// </summary>
    public void Hurt_Buff(int damage)
	{
		if (Hurt (damage))
		{
			GameObject hpEffectObj = Utils.CreatePrefab (m_HpEffectPrefab, this.transform);
			MonsterHpEffectController hpEffect = hpEffectObj.GetComponent<MonsterHpEffectController> ();

			hpEffect.SetBuffData (damage,_HitPos);
		}
	}

    /// <summary>
    /// Negative damage is a heal, shown as a positive treatment number.
    /// </summary>
    public void Hurt_Normal(int damage)
    {
		if (Hurt (damage))
		{
			GameObject hpEffectObj = Utils.CreatePrefab (m_HpEffectPrefab, this.transform);
			MonsterHpEffectController hpEffect = hpEffectObj.GetComponent<MonsterHpEffectController> ();

			if (damage > 0)
			{
				hpEffect.SetInjuredData (damage,_HitPos);
			}
			else
			{
				hpEffect.SetTreatmentData (damage * -1, _HitPos);
			}
		}
    }

    /// <summary>
    /// A crit doubles the damage before it is applied: 150 becomes 300, shown as a crit number.
    /// </summary>
    public void Hurt_Crit(int damage, bool isCrit)
    {
		if (isCrit)
		{
			damage *= 2;
			if (Hurt (damage))
			{
				GameObject hpEffectObj = Utils.CreatePrefab (m_HpEffectPrefab, this.transform);
				MonsterHpEffectController hpEffect = hpEffectObj.GetComponent<MonsterHpEffectController> ();

				hpEffect.SetCritData (damage, _HitPos);
			}
		}
		else
		{
			Hurt_Normal (damage);
		}
    }

	/// <summary>
	/// The buff goes on before the damage: AddBufferToMonster only works while the monster is live,
	/// and a killing blow would mark it dead. The first effect sits at the hit anchor; the second
	/// keeps the prefab's own position.
	/// </summary>
	public void Hit(int damage, bool isCrit, int buffID, string attackEffect1, string attackEffect2)
    {
		AddBufferToMonster (buffID);

		CreateEffect (attackEffect1, false, 0, GetMonsterEffectPos());
		CreateEffect (attackEffect2, false, 0, Vector3.zero);

		Hurt_Crit (damage, isCrit);
	}

	#endregion

	/// <summary>
	/// False when no data is set, or when the monster is dead or hidden by its skill.
	/// </summary>
	public bool IsVisiable()
	{
		if (_Monster != null)
		{
			return (!IsDead() && _Monster.State != MonsterStates.MS_Hide);
		}
		return false;
    }

	/// <summary>
	/// Needs data to be set.
	/// </summary>
	public bool IsDead()
	{
		return _Monster.State == MonsterStates.MS_Dead;
	}

	/// <summary>
	/// Movement stops when there is no data, a skill bar exists, the monster is frozen or stunned,
	/// a skill or fall clip holds it, or it is dead.
	/// </summary>
	public bool CanMove()
	{
		if ((_Monster == null) || (_SkillTimeBar != null) || _IceFlag || _ThunderFlag || _StopFlag)
		{
			return false;
		}
		return _Monster.State != MonsterStates.MS_Dead;
	}

    /// <summary>
    /// Uses the hit anchor, so the monster counts as on screen while that point is strictly between
    /// -320 and 320.
    /// </summary>
    public bool IsInScreen()
    {
		if (_Monster != null)
		{
			float posX = GetMonsterHitPos ().x;

	        if (posX > -320 && posX < 320)
	        {
	            return true;
	        }
	        return false;
		}
        return false;
    }

    /// <summary>
    /// Any collider with a BulletController hits the monster, and the bullet is then told to burst
    /// even if the hit did no damage.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
		if (other != null)
        {
			BulletController bullet = other.gameObject.GetComponent<BulletController>();
			if (bullet != null)
			{
				Hit (bullet.GetBulletAttack (), bullet.GetCrit(), bullet.GetBulletBuff (), bullet.GetAttackEffect1 (), bullet.GetAttackEffect2 ());

				bullet.Boom ();
			}
        }
    }

    /// <summary>
    /// Buffs are only added while MS_Live and for ids above 0; without a BufferController on this
    /// object nothing happens.
    /// </summary>
    public void AddBufferToMonster(int buffid)
    {
		if (_Monster.State == MonsterStates.MS_Live && buffid > 0)
		{
			BufferController buffer = this.gameObject.GetComponent<BufferController> ();
			if (buffer != null)
			{
				buffer.CreateBuffer (buffid);
			}
		}
    }

	void RemoveBuffs()
	{
		BufferController buffer = this.gameObject.GetComponent<BufferController> ();
		if(buffer != null)
		{
			buffer.ClearAllBuff();
		}
	}

    public void SetAddSpeed(int number)
    {
		if (_Monster != null)
		{
			_Monster.AddSpeed += number;
		}
    }

	/// <summary>
	/// number is in ten-thousandths of BaseSpeed, rounded up: BaseSpeed 200 with 1500 adds 30.
	/// </summary>
	public void SetAddSpeedPer(int number)
	{
		if (_Monster != null)
		{
			SetAddSpeed (Mathf.CeilToInt (_Monster.BaseSpeed * (number * 0.0001f)));
		}
	}

	/// <summary>
	/// number is in ten-thousandths of max hp, rounded up: Hp 1200 with 1500 gives 180.
	/// </summary>
	public int GetHurtHp(int number)
	{
		return Mathf.CeilToInt (_Monster.Hp * (number * 0.0001f));
	}

    public int MonsterIndex
    {
        get { return _MonsterIndex; }
    }
        
    /// <summary>
    /// Point Distance ahead of the monster in the direction it faces, held within x ±310. Example:
    /// at x 280 facing right with Distance 60 it returns 310, not 340.
    /// </summary>
    public Vector3 GetMonsterTrapPos()
    {
		Vector3 distancPos = new Vector3 (_Monster.Distance, 0, 0);
		if (_Monster.Direction > 0)
		{
			Vector3 tPos = this.transform.localPosition + distancPos;
			if (tPos.x > 310)
			{
				tPos.x = 310;
			}
			return tPos;
		}
		else
		{
			// Reflecting across the plane whose normal is Vector3.left negates x, so the offset
			// becomes -Distance.
			Vector3 tPos = this.transform.localPosition + Vector3.Reflect (distancPos, Vector3.left);
			if (tPos.x < -310)
			{
				tPos.x = -310;
			}
			return tPos;
		}
    }

	/// <summary>
	/// World position of the trap point, converted from the parent's space.
	/// </summary>
	public Vector3 GetTrapPosition()
	{
		return this.transform.parent.TransformPoint (GetMonsterTrapPos ());
	}

    /// <summary>
    /// Hit anchor in the parent's space, its x mirrored when the monster faces left.
    /// </summary>
    public Vector3 GetMonsterHitPos()
    {
		if (_Monster.Direction > 0)
        {
			return this.transform.localPosition + _HitPos;
        }
		return this.transform.localPosition + Vector3.Reflect (_HitPos, Vector3.left);
    }

	/// <summary>
	/// Hit anchor relative to the monster itself, for effects parented to it.
	/// </summary>
	public Vector3 GetMonsterEffectPos()
	{
		if (_Monster.Direction > 0)
		{
			return _HitPos;
		}
		return Vector3.Reflect (_HitPos, Vector3.left);
	}

	public Vector3 GetHitPosition()
	{
		return this.transform.parent.TransformPoint (GetMonsterHitPos ());
	}

    public Vector3 GetMonsterHpPos()
    {
		if (_Monster.Direction > 0)
        {
            return _HpPos;
        }
        return Vector3.Reflect(_HpPos, Vector3.left);
    }

	public Vector3 GetMonsterColliderPos()
	{
		if (_Monster.Direction > 0)
		{
			return _ColliderPos;
		}
		return Vector3.Reflect(_ColliderPos, Vector3.left);
	}

	#region Skill time manager

	/// <summary>
	/// Looks for a skill only while a skill group exists, the monster is neither frozen nor
	/// stunned, it is on screen and no skill is pending. The timed skill is checked every frame.
	/// Every 0.5 s the hp trigger is tried, then the area trigger, and the first trigger that draws
	/// an id above 0 prepares its skill.
	/// </summary>
	void UseSkill()
	{
		if (_Monster.HasSkillGroupID () && !_IceFlag && !_ThunderFlag && IsInScreen ())
		{
			if (_SkillID == 0)
			{
				_SkillTimeDelta += Time.deltaTime;
				if (_SkillTimeDelta >= _SkillTimeStep)
				{
					_SkillTimeDelta = 0;
					if (_Monster.UseSkillTime > 0)
					{
						_SkillID = Singleton<DropGroupManager>.Instance.GetRandomId(_Monster.SkillGroupTime);
						if (_SkillID > 0)
						{
							PrepareSkillAttack ();
						}
						// Returns once the timer fires even when no skill is drawn, so the other
						// triggers wait for the next frame.
						return;
					}
				}

				_SkillDelta += Time.deltaTime;
				if (_SkillDelta >= 0.5f)
				{
					_SkillDelta = 0;

					// Fires once the hp share falls below UseSkillHpPer.
					if (_HpPercentCanUseSkill && CheckMonsterHp ())
					{
						_SkillID = Singleton<DropGroupManager>.Instance.GetRandomId(_Monster.SkillGroupHpPer);
						if (_SkillID > 0)
						{
							_HpPercentCanUseSkill = false;
							PrepareSkillAttack ();
						}
						return;
					}

					if (_WalkCountCanUseSkill && CheckWalkPosition ())
					{
						_SkillID = Singleton<DropGroupManager>.Instance.GetRandomId(_Monster.SkillGroupArea);
						if (_SkillID > 0)
						{
							_WalkCountCanUseSkill = false;

							PrepareSkillAttack ();
						}
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Looks for an unused area entry whose pass number equals _WalkCount and whose x the hit
	/// anchor has passed in the direction it faces; that entry is blanked and true returned.
	/// Example: areas "100;-50" with passes "1;2" fire past x 100 on a rightward first pass, and
	/// below x -50 on the second pass after one turn.
	/// </summary>
	bool CheckWalkPosition()
	{
		bool flag = false;

		float currentPosition = GetMonsterHitPos ().x;
		for (int i = 0; i < _AreaArray.Length; i++)
		{
			string areaString = _AreaArray [i];
			if (string.IsNullOrEmpty(areaString))
				continue;
			
			int area = Convert.ToInt32 (_AreaArray [i]);
			if (_WalkCount == Convert.ToInt32 (_NumArray [i]))
			{
				if (_Monster.Direction > 0)
				{
					if (currentPosition > area)
					{
						_AreaArray [i] = string.Empty;
						_NumArray [i] = string.Empty;

						return true;
					}
				}
				else
				{
					if (currentPosition < area)
					{
						_AreaArray [i] = string.Empty;
						_NumArray [i] = string.Empty;

						return true;
					}
				}
			}
		}

		return flag;
	}

	/// <summary>
	/// Hp share in ten-thousandths: 300 of 1200 gives 2500, which is below a UseSkillHpPer of 3000.
	/// </summary>
	bool CheckMonsterHp()
	{
		float hp = (_Monster.CurHp * 10000f) / _Monster.Hp;
		if (hp < _Monster.UseSkillHpPer)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Bosses and elites loop the charge-up clip. Every type gets the skill bar, which stops
	/// movement until ReleaseSkill or CancelSkillAttack.
	/// </summary>
	void PrepareSkillAttack()
	{
		if (IsDead())
			return;

		if (_Monster.MonsterType == MonsterTypes.MT_Boss || _Monster.MonsterType == MonsterTypes.MT_Elite)
		{
			string prepareAction = _Monster.PrepareSkillAction;
			m_MonsterAnimation.state.SetAnimation (0, prepareAction, true);
		}

		CreateSkillTimeBar ();
	}

	/// <summary>
	/// For the monster with this index: removes the bar, re-arms the area trigger and plays the
	/// skill clip once; the clip's completion applies the skill.
	/// </summary>
	void ReleaseSkill(int index)
	{
		if (_MonsterIndex == index)
		{
			if (_SkillID > 0)
			{
				DestroySkillTimeBar ();

				_WalkCountCanUseSkill = true;

				if (!IsDead())
				{
					string action = _Monster.SkillAction;

					TrackEntry trackEntry = m_MonsterAnimation.state.SetAnimation (0, action, false);
					trackEntry.Complete += MonsterAnimationComplete;
				}
			}
		}
	}

	/// <summary>
	/// Drops the pending skill without applying it and returns to idle or walking. If the monster
	/// is still invincible, its number is published again.
	/// </summary>
	void CancelSkillAttack(int index)
	{
		if (IsDead())
			return;

		if (_MonsterIndex == index)
		{
			DestroySkillTimeBar ();

			_WalkCountCanUseSkill = true;
			_SkillID = 0;

			if (_IceFlag || _ThunderFlag)
			{
				m_MonsterAnimation.state.SetAnimation (0, _Monster.IdleAction (), true);
			}
			else
			{
				string action = _Monster.WalkAction ();

				m_MonsterAnimation.state.SetAnimation (0, action, true);
			}

			_StopFlag = false;

			if (_Monster.State == MonsterStates.MS_Invincible)
			{
				Singleton<GlobalVariableManager>.Instance.m_MonsterSkillNumber = _InvincibleNumber;
				DelegetManager.DoMonsterSkillNumber (_InvincibleNumber, true);
			}
		}
	}

	/// <summary>
	/// Applies _SkillID from the skill table. DropNumber and DropGroup are group ids, and each case
	/// draws counts, targets, buffs or monster ids from them through GetRandomId before raising the
	/// matching event.
	/// </summary>
	void SkillAttack()
	{
		MonsterSkillTypes type = (MonsterSkillTypes)DataManager.MonsterSkillDB.GetDataByNameByID<int>(_SkillID, "SkillType");

		int dropNum = DataManager.MonsterSkillDB.GetDataByNameByID<int>(_SkillID, "DropNumber");
		int dropGroup = DataManager.MonsterSkillDB.GetDataByNameByID<int>(_SkillID, "DropGroup");

		switch (type)
		{
			case MonsterSkillTypes.MST_Invincible:
			{
				int numberID = Singleton<DropGroupManager>.Instance.GetRandomId(dropGroup);

				ShowInvincibleNumber (numberID);
				break;
			}
			case MonsterSkillTypes.MST_ClearAttack :
			{
				int numberID = Singleton<DropGroupManager>.Instance.GetRandomId(dropNum);

				DelegetManager.DoMonsterClearAttack (numberID, GetMonsterHitPos ());
				break;
			}
			case MonsterSkillTypes.MST_IceAttack :
			{
				int showTime = DataManager.MonsterSkillDB.GetDataByNameByID<int> (_SkillID, "UnlockTime");
				int numberID = Singleton<DropGroupManager>.Instance.GetRandomId(dropNum);

				DelegetManager.DoMonsterIceAttack (numberID, showTime, GetHitPosition ());
				break;
			}
			case MonsterSkillTypes.MST_WoodAttack :
			{
				int showTime = DataManager.MonsterSkillDB.GetDataByNameByID<int> (_SkillID, "UnlockTime");
				int numberID = Singleton<DropGroupManager>.Instance.GetRandomId(dropNum);

				DelegetManager.DoMonsterWoodAttack (numberID, showTime, GetHitPosition ());
				break;
			}
			case MonsterSkillTypes.MST_ChangeAttack :
			{
				int numberID = Singleton<DropGroupManager>.Instance.GetRandomId(dropNum);

				DelegetManager.DoMonsterChangeAttack (numberID, dropGroup, GetHitPosition ());
				break;
			}
			case MonsterSkillTypes.MST_Treatment :
			{
				int buffID = Singleton<DropGroupManager>.Instance.GetRandomId (dropGroup);
				int areaType = DataManager.MonsterSkillDB.GetDataByNameByID<int> (_SkillID, "AttackAreaType");

				DelegetManager.DoMonsterTreatment (buffID, (MonsterSkillAttackAreaTypes)areaType, _MonsterIndex);
				break;
			}
			case MonsterSkillTypes.MST_Summon :
			{
				int summonNum = Singleton<DropGroupManager>.Instance.GetRandomId (dropNum);
				// At most 8 summons; each passes i+1 as its born offset, so no two share one.
				if (summonNum > 8)
				{
					summonNum = 8;
				}

				for (int i = 0; i < summonNum; i++)
				{
					int monsterID = Singleton<DropGroupManager>.Instance.GetRandomId (dropGroup);
					DelegetManager.DoMonsterSummon (monsterID, this.transform.localPosition, _Monster.Direction, (MonsterSummonBornOffset)(i+1));
				}
				break;
			}
			case MonsterSkillTypes.MST_DestroyCannon :
			{
				int showTime = DataManager.MonsterSkillDB.GetDataByNameByID<int>(_SkillID, "UnlockTime");

				int num = Singleton<DropGroupManager>.Instance.GetRandomId (dropNum);
				for (int i = 0; i < num; i++)
				{
					int slotIndex = Singleton<DropGroupManager>.Instance.GetRandomId (dropGroup);
					DelegetManager.DoMonsterDestroyCannon(slotIndex, showTime, GetHitPosition());
				}
				break;
			}
			case MonsterSkillTypes.MST_BuildingUpdate :
			{
				int num = Singleton<DropGroupManager>.Instance.GetRandomId (dropNum);
				
				for (int i = 0; i < num; i++)
				{
					int buildingID = Singleton<DropGroupManager>.Instance.GetRandomId (dropGroup);
					DelegetManager.DoBuildingCreate (buildingID);
				}
				break;
			}
			case MonsterSkillTypes.MST_Hidden :
			{
				// Hides the monster for UnlockTime, during which IsVisiable is false and Hurt
				// ignores damage. It only comes back if it is still hidden, so a death in between
				// is not undone.
				int showTime = DataManager.MonsterSkillDB.GetDataByNameByID<int>(_SkillID, "UnlockTime");

				_Monster.State = MonsterStates.MS_Hide;
				this.m_MonsterAnimation.gameObject.SetActive (false);
				this.m_HpBar.gameObject.SetActive (false);

				StartCoroutine(Utils.DelayFunction (showTime, delegate{
					if (_Monster.State == MonsterStates.MS_Hide)
					{
						_Monster.State = MonsterStates.MS_Live;
						this.m_MonsterAnimation.gameObject.SetActive (true);
						this.m_HpBar.gameObject.SetActive (true);
					}
				}));
				break;
			}
			case MonsterSkillTypes.MST_Hurt :
			{
				int buffID = Singleton<DropGroupManager>.Instance.GetRandomId (dropGroup);
				int areaType = DataManager.MonsterSkillDB.GetDataByNameByID<int> (_SkillID, "AttackAreaType");
				DelegetManager.DoMonsterHurt (buffID, (MonsterSkillAttackAreaTypes)areaType, _MonsterIndex);
				break;
			}
			case MonsterSkillTypes.MST_SpeedUp :
			{
				int buffID = Singleton<DropGroupManager>.Instance.GetRandomId (dropGroup);
				int areaType = DataManager.MonsterSkillDB.GetDataByNameByID<int> (_SkillID, "AttackAreaType");
				DelegetManager.DoAddBuffToMonster (buffID, (MonsterSkillAttackAreaTypes)areaType, _MonsterIndex);
				break;
			}
			case MonsterSkillTypes.MST_SpecialGuide :
			{
				// Heals itself, then starts the gun level-up guide two seconds later.
				int buffID = Singleton<DropGroupManager>.Instance.GetRandomId (dropGroup);

				DelegetManager.DoMonsterTreatment (buffID, MonsterSkillAttackAreaTypes.MSAAT_Self, _MonsterIndex);

				StartCoroutine(Utils.DelayFunction (2.0f, delegate
				{
					DelegetManager.DoGunLevelUpGuide ();
				}));
				break;
			}
		}

        // Clearing the id lets UseSkill look for the next skill.
        _SkillID = 0;
    }

	/// <summary>
	/// Marks the monster invincible under number. The base effect is only created when no
	/// invincible number was active, and the live effect name combines the random variant 1 or 2
	/// with the number.
	/// </summary>
	void ShowInvincibleNumber(int number)
	{
		_Monster.State = MonsterStates.MS_Invincible;

		if (_InvincibleNumber == 0)
		{
			CreateEffect ("defskill", true, _MonsterIndex, Vector3.zero);
		}

		_InvincibleNumber = number;

		_InvinciblePos = UnityEngine.Random.Range (1, 3);

		string effectName = string.Format("defskill{0}_live({1})",_InvinciblePos,_InvincibleNumber);
		DelegetManager.DoAddEffect (_MonsterIndex, _MonsterIndex, effectName, true);

		// The number is published both in GlobalVariableManager and as an event.
		Singleton<GlobalVariableManager>.Instance.m_MonsterSkillNumber = _InvincibleNumber;
		DelegetManager.DoMonsterSkillNumber (_InvincibleNumber, true);
		DelegetManager.DoMonsterInvincible ();
	}

	/// <summary>
	/// Ends invincibility only when the event's number matches, stopping the matching effect and
	/// clearing the published number.
	/// </summary>
	void CancelInvincible(int number)
	{
		if (_Monster != null)
		{
			if (_Monster.State == MonsterStates.MS_Invincible && _InvincibleNumber == number)
			{
				_Monster.State = MonsterStates.MS_Live;

				string effectName = string.Format("defskill{0}_die({1})",_InvinciblePos,_InvincibleNumber);
				DelegetManager.DoStopAddEffect (_MonsterIndex, _MonsterIndex, effectName);

				DelegetManager.DoMonsterSkillNumber (_InvincibleNumber, false);
				Singleton<GlobalVariableManager>.Instance.m_MonsterSkillNumber = 0;

				_InvincibleNumber = 0;
			}
		}
	}

	#endregion

	/// <summary>
	/// Freeze and stun (ThunderMonster) use separate flags. With a skill bar the bar is paused;
	/// otherwise the monster idles unless a skill or fall clip holds it.
	/// </summary>
	public void FrozenMonster()
	{
		if (_Monster != null && IsVisiable())
		{
			_IceFlag = true;
			if (_SkillTimeBar != null)
			{
				_SkillTimeBar.FrozenSkillTime(true);
			}
			else if (!_StopFlag)
			{
				m_MonsterAnimation.state.SetAnimation (0, _Monster.IdleAction (), true);
			}
		}
	}

	/// <summary>
	/// Walking resumes only if the stun flag is also clear, so an overlapping freeze and stun both
	/// have to be released.
	/// </summary>
	public void ReleaseFrozen()
	{
		_IceFlag = false;

		if (IsVisiable () && !_ThunderFlag)
		{
			if (_SkillTimeBar != null)
			{
				_SkillTimeBar.FrozenSkillTime(false);
			}
			else if (!_StopFlag)
			{
				m_MonsterAnimation.state.SetAnimation (0, _Monster.WalkAction (), true);
			}
		}
	}

	public void ThunderMonster()
	{
		if (_Monster != null && IsVisiable())
		{
			_ThunderFlag = true;
			if (_SkillTimeBar != null)
			{
				_SkillTimeBar.FrozenSkillTime(true);
			}
			else if (!_StopFlag)
			{
				m_MonsterAnimation.state.SetAnimation (0, _Monster.IdleAction (), true);
			}
		}
	}

	public void ReleaseThunder()
	{
		_ThunderFlag = false;
		if (IsVisiable () && !_IceFlag)
		{
			if (_SkillTimeBar != null)
			{
				_SkillTimeBar.FrozenSkillTime(false);
			}
			else if (!_StopFlag)
			{
				m_MonsterAnimation.state.SetAnimation (0, _Monster.WalkAction (), true);
			}
		}
	}

	#region skill action

	/// <summary>
	/// Heals by a share of max hp taken from the buff's BuffPercent. It applies for All, for Self
	/// when the index matches, or for Other when it doesn't. Example: BuffPercent 1500 on 1200 hp
	/// heals 180 through Hurt_Normal(-180).
	/// </summary>
	void BackBlood(int buffID, MonsterSkillAttackAreaTypes type, int index)
	{
		if (type == MonsterSkillAttackAreaTypes.MSAAT_All || (type == MonsterSkillAttackAreaTypes.MSAAT_Self && _MonsterIndex == index) || (type == MonsterSkillAttackAreaTypes.MSAAT_Other && _MonsterIndex != index))
		{
			if (IsVisiable ())
			{
				string effectAction = DataManager.BufferDB.GetDataByNameByID<string> (buffID, "EffectAction");

				int percent = DataManager.BufferDB.GetDataByNameByID<int> (buffID, "BuffPercent");
				int hp = GetHurtHp (percent);

				Hurt_Normal(hp * -1);
				CreateEffect (effectAction, false, 0, GetMonsterEffectPos());
			}
		}
	}

	/// <summary>
	/// Same area rule as BackBlood, with the share applied as damage.
	/// </summary>
	void HurtBlood(int buffID, MonsterSkillAttackAreaTypes type, int index)
	{
		if (type == MonsterSkillAttackAreaTypes.MSAAT_All || (type == MonsterSkillAttackAreaTypes.MSAAT_Self && _MonsterIndex == index) || (type == MonsterSkillAttackAreaTypes.MSAAT_Other && _MonsterIndex != index))
		{
			if (IsVisiable ())
			{
				string effectAction = DataManager.BufferDB.GetDataByNameByID<string> (buffID, "EffectAction");

				int percent = DataManager.BufferDB.GetDataByNameByID<int> (buffID, "BuffPercent");
				int hp = GetHurtHp (percent);

				Hurt_Normal(hp);
				CreateEffect (effectAction, false, 0, GetMonsterEffectPos());
			}
		}
	}

	/// <summary>
	/// Same area rule; buffs also need the monster on screen.
	/// </summary>
	void AddMonsterBuff(int buffID, MonsterSkillAttackAreaTypes type, int index)
	{
		if (type == MonsterSkillAttackAreaTypes.MSAAT_All ||
			(type == MonsterSkillAttackAreaTypes.MSAAT_Self && _MonsterIndex == index) ||
			(type == MonsterSkillAttackAreaTypes.MSAAT_Other && _MonsterIndex != index))
		{
			if (IsVisiable () && IsInScreen ())
			{
				AddBufferToMonster (buffID);
			}
		}
	}

	#endregion

	public MonsterPathTypes PathType
	{
		get { return _PathType; }
	}

	/// <summary>
	/// Skipped for an empty name or an invisible monster. A zero pos keeps the prefab's own
	/// position. The effect draws one above the monster's current sorting order, such as 206 for
	/// order 205, or 256 when facing left.
	/// </summary>
	public void CreateEffect(string actionName, bool flag, int buffID, Vector3 pos)
	{
		if (string.IsNullOrEmpty (actionName))
			return;

		if (IsVisiable ())
		{
			GameObject effectObj = Utils.CreatePrefab (m_EffectPrefab, this.transform);
			if (pos != Vector3.zero)
            {
                effectObj.transform.localPosition = pos;
            }

			EffectController controller = effectObj.GetComponent<EffectController> ();

			int orderNum = _OrderNumber;
			if (_Monster.Direction < 0)
			{
				orderNum += 50;
			}
			controller.CreateEffect(buffID, _MonsterIndex, actionName, flag, orderNum + 1);
		}
	}

	/// <summary>
	/// Normal monsters get no ring; the ring draws one below the monster.
	/// </summary>
	void CreateFootCircle()
	{
		if (_Monster.MonsterType == MonsterTypes.MT_Normal)
		{
			return;
		}

		GameObject effectObj = Utils.CreatePrefab (m_EffectPrefab, this.transform);
		EffectController controller = effectObj.GetComponent<EffectController> ();
		_FootCircle = controller;
		if (_Monster.MonsterType == MonsterTypes.MT_Boss)
		{
			controller.CreateEffect(-1, _MonsterIndex, "quan_boss", true, _OrderNumber-1);
		}
		else
		{
			controller.CreateEffect(-1, _MonsterIndex, "quan_elite", true, _OrderNumber-1);
		}
	}

	/// <summary>
	/// Only one bar exists at a time; creating it sets _StopFlag so the monster halts for the
	/// skill.
	/// </summary>
	void CreateSkillTimeBar()
	{
		if (_SkillTimeBar == null)
		{
			_StopFlag = true;

			GameObject barObj = Utils.CreatePrefab (m_SkillTimePrefab, this.transform);
			barObj.transform.localPosition = new Vector3 (0, -10, 0);

			_SkillTimeBar = barObj.GetComponent<MonsterSkillTimeBarController> ();
			_SkillTimeBar.SetData (_SkillID, _MonsterIndex, _Monster.MonsterType);
		}
	}

	/// <summary>
	/// The bar is paused before Destroy. Unity destroys it at the end of the frame, after which
	/// _SkillTimeBar compares equal to null and CanMove treats the bar as gone.
	/// </summary>
	void DestroySkillTimeBar()
	{
		if (_SkillTimeBar != null)
		{
			_SkillTimeBar.FrozenSkillTime(true);
			Destroy (_SkillTimeBar.gameObject);
		}
	}

	/// <summary>
	/// Read by DropAward as the drop multiplier.
	/// </summary>
	public int DoubleDrop
	{
		get { return _DoubleDrop; }
		set { _DoubleDrop = value; }
	}
}
