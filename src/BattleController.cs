/*
 * Runs the wave loop of a battle scene, driven by events from the DelegetManager singleton that
 * Awake subscribes to. GameStart and BossWaveEnd first call BeginBattle, which picks the wave from
 * PlayerManager's last passed wave and sets up map, music, buildings and pass rule. They then call
 * ContinueBattle, which schedules three monster formations and the battle-state changes. Each
 * frame Update calls CheckWin, which ends the wave through WinWave or LoseWave once all formations
 * are out. Both cancel pending coroutines via ClearMonster and write LastPassWaveID, so the next
 * BeginBattle continues from the right wave.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 战斗控制器
/// </summary>
public class BattleController : MonoBehaviour
{
	/// <summary>
	/// 挑战boss界面状态
	/// </summary>
	public GameObject m_WaveBossLeave;
	public GameObject m_WaveBossFight;
	public GameObject m_WaveIcon;
	public GameObject m_BossWaveIcon;
	/// <summary>
	/// 所有怪物的对象池
	/// </summary>
	public GameObject m_MonsterPool;
	/// <summary>
	/// 当前波次
	/// </summary>
	public Text m_WaveCount;
	/// <summary>
	/// 战斗地图
	/// </summary>
	public RawImage m_Bg;
	/// <summary>
	/// 战斗时间
	/// </summary>
	public Text m_BattleTime;
	/// <summary>
	/// 建筑物
	/// </summary>
	public GameObject m_BuildingPrefab;
	/// <summary>
	/// 建筑物列表，生成的
	/// </summary>
	public Transform m_BuildList;
	/// <summary>
	/// 当前波次ID
	/// </summary>
	private int _CurWaveID;
	/// <summary>
	/// 怪物列表
	/// </summary>
	private List<MonsterController> _MonsterList = new List<MonsterController>();
	/// <summary>
	/// 所有怪物预设
	/// </summary>
	private GameObject[] _MonsterPrefabArray = new GameObject[43];
	/// <summary>
	/// 当前战斗状态
	/// </summary>
	private BattleStates _BattleState = BattleStates.BS_End;
	/// <summary>
	/// 所有建筑物列表
	/// </summary>
	private List<int> _BuildingList = new List<int>();
	/// <summary>
	/// 怪物层级
	/// </summary>
	private int _Index = 10000;
	/// <summary>
	/// 战斗地图ID
	/// </summary>
	private int _MapID;
	/// <summary>
	/// 判断时间更新
	/// </summary>
	private float _CheckTimeDelta;
	/// <summary>
	/// 通关时间更新
	/// </summary>
	private float _PassTimeDelta;
	/// <summary>
	/// 通关时间，为0则表示不计时
	/// </summary>
	private int _PassTimeStep;
	/// <summary>
	/// 通关类型
	/// </summary>
	private PassTypes _PassType;
	/// <summary>
	/// 战斗背景音乐
	/// </summary>
	private AudioSource _BgMusicSource;
	/// <summary>
	/// Seconds shown in m_BattleTime on timed waves. BeginBattle sets it from LimitTime, and
	/// CheckPassTime lowers it and clamps it at 0. BattleEffectComplete reads it after a loss.
	/// </summary>
	private int _TimeLeft;
	private AudioClip _BgMusic;

	/// <summary>
	/// 波次通关粒子效果
	/// </summary>
	public GameObject m_EffectPrefab;
	/// <summary>
	/// 恶魔出现
	/// </summary>
	public GameObject m_DevilPrefab;
	/// <summary>
	/// boss背包结算
	/// </summary>
	public GameObject m_SummaryPrefab;
	/// <summary>
	/// 通关时间不够提示
	/// </summary>
	public GameObject m_LoseTipsPrefab;
	/// <summary>
	/// 战斗地图防止加载的Bug
	/// </summary>
	private Texture2D _Map;

	/// <summary>
	/// 不允许重复点击按钮
	/// </summary>
	private bool _RepeatClick = false;

	/// <summary>
	/// Every handler added here is removed again in OnDestroy. The loop empties the prefab cache
	/// that CreateMonster reads.
	/// </summary>
	void Awake()
	{
		Singleton<DelegetManager>.Instance.MonsterDead += RecycleMonster;
		Singleton<DelegetManager>.Instance.MonsterSummon += SummonMonster;
		Singleton<DelegetManager>.Instance.BuildingCreate += BuildingCreate;
		Singleton<DelegetManager>.Instance.TrapCreate += TrapCreate;
		Singleton<DelegetManager>.Instance.ExitBattle += HandlerExitBattle;
		Singleton<DelegetManager>.Instance.ContinueBattle += ContinueBattle;
		Singleton<DelegetManager>.Instance.ContinueBossBattle += ContinueBossBattle;
		Singleton<DelegetManager>.Instance.StartBattle += GameStart;
		Singleton<DelegetManager>.Instance.SummaryEnd += BossWaveEnd;

		Singleton<DelegetManager>.Instance.EffectComplete += BattleEffectComplete;

        for (int i = 0; i < _MonsterPrefabArray.Length; ++i)
        {
            _MonsterPrefabArray[i] = null;
        }
	}

	/// <summary>
	/// Removes the same ten handlers Awake added, so the singleton keeps no delegates pointing at
	/// this destroyed component.
	/// </summary>
	void OnDestroy() 
	{
		Singleton<DelegetManager>.Instance.MonsterDead -= RecycleMonster;
		Singleton<DelegetManager>.Instance.MonsterSummon -= SummonMonster;
		Singleton<DelegetManager>.Instance.BuildingCreate -= BuildingCreate;
		Singleton<DelegetManager>.Instance.TrapCreate -= TrapCreate;
		Singleton<DelegetManager>.Instance.ExitBattle -= HandlerExitBattle;
		Singleton<DelegetManager>.Instance.ContinueBattle -= ContinueBattle;
		Singleton<DelegetManager>.Instance.ContinueBossBattle -= ContinueBossBattle;
		Singleton<DelegetManager>.Instance.StartBattle -= GameStart;
		Singleton<DelegetManager>.Instance.SummaryEnd -= BossWaveEnd;
		Singleton<DelegetManager>.Instance.EffectComplete -= BattleEffectComplete;
	}

	void Start()
	{
		Singleton<GlobalVariableManager>.Instance.m_DestroyGun.Clear();
	}

	/// <summary>
	/// Runs on the StartBattle event. BeginBattle must come before ContinueBattle, because
	/// ContinueBattle reads path data for the _CurWaveID that BeginBattle picks. ShowDevil repeats
	/// through Invoke, so StopAllCoroutines in ClearMonster does not cancel it.
	/// </summary>
	void GameStart()
	{
		InvokeRepeating ("ShowDevil", 180f, 180f);
		BeginBattle ();
		ContinueBattle ();

		DelegetManager.DoRefreshGun();
		DelegetManager.DoEnterBattleScene ();
	}

	/// <summary>
	/// Skipped while m_StopWorking is above 0, the same gate Update uses. The prefab appears only
	/// once PlayerManager reports the fixed wave ID as passed.
	/// </summary>
	void ShowDevil()
	{
		if (Singleton<GlobalVariableManager>.Instance.m_StopWorking > 0)
		{
			return;
		}

		if (Singleton<PlayerManager>.Instance.PassWave(100105))
		{
			Utils.CreatePrefab(m_DevilPrefab , transform);
		}
	}

	/// <summary>
	/// The wave played is the NextWaveID of the last passed wave, or map 1's StartWaveID when none
	/// is recorded. Callers that lower LastPassWaveID therefore choose what is replayed. The
	/// counter text uses the wave after the highest passed one, or a fixed default ID. Example:
	/// WaveIndex 5, WaveMaxNum 50 and current MapID 2 show 5 + 50 × 1 = 55.
	/// </summary>
	void BeginBattle()
	{
		int lastWaveID = Singleton<PlayerManager>.Instance.LastPassWaveID;
		if (lastWaveID > 0)
		{
			_CurWaveID = DataManager.WaveDB.GetDataByNameByID<int> (lastWaveID, "NextWaveID");
		}
		else
		{
			int startMapID = 1;
			_CurWaveID = DataManager.MapDB.GetDataByNameByID<int> (startMapID, "StartWaveID");
		}
		_MapID = DataManager.WaveDB.GetDataByNameByID<int> (_CurWaveID, "MapID");
		string battleMap = DataManager.WaveDB.GetDataByNameByID<string> (_CurWaveID, "BattleMap");
		int maxNum = DataManager.MapDB.GetDataByNameByID<int> (_MapID, "WaveMaxNum");

		int maxWaveID = 100101;
		if (Singleton<PlayerManager>.Instance.PassMaxWaveID > 0)
		{
			maxWaveID = DataManager.WaveDB.GetDataByNameByID<int> (Singleton<PlayerManager>.Instance.PassMaxWaveID, "NextWaveID");
		}
		if (maxWaveID > 0)
		{
			int maxIndex = DataManager.WaveDB.GetDataByNameByID<int> (maxWaveID, "WaveIndex");
			int totalWaveIndex = maxIndex + maxNum * (_MapID - 1);
			m_WaveCount.text = string.Format ("{0}", totalWaveIndex);
		}

		PlayBattleMusic ();
		ChangeBattleMap (battleMap);
		InitBuilding ();
		// On non-timed waves _PassTimeStep is 0, so CheckWin stops adding to _PassTimeDelta and
		// the time label stays blank.
		_PassType = (PassTypes)DataManager.WaveDB.GetDataByNameByID<int> (_CurWaveID, "PassCondition");
		if (_PassType == PassTypes.PT_LimitTime)
		{
			_PassTimeStep = DataManager.WaveDB.GetDataByNameByID<int> (_CurWaveID, "LimitTime");
			_TimeLeft = _PassTimeStep;
			m_BattleTime.text = string.Format ("{0}s", _TimeLeft);
		}
		else
		{
			_PassTimeStep = 0;
			m_BattleTime.text = string.Empty;
		}
		_PassTimeDelta = 0;

		SetFightBossBtn ();
	}

	/// <summary>
	/// 播放特效结束
	/// </summary>
	void BattleEffectComplete(string effectName)
	{
		// PlayEndEffect plays bossBegin3 at the end of LoseWave, so this branch runs after a lost
		// wave. _CurWaveID still names that lost wave here. A lost boss wave with 70 or fewer
		// seconds left shows the lose tips under the Guide-tagged object.
		if (effectName == "bossBegin3")
		{
			WaveTypes waveType = (WaveTypes)DataManager.WaveDB.GetDataByNameByID<int> (_CurWaveID, "WaveType");
			if (waveType == WaveTypes.WT_Boss && _TimeLeft <= 70)
			{
				GameObject guideParent = GameObject.FindGameObjectWithTag("Guide");
				Utils.CreatePrefab (m_LoseTipsPrefab, guideParent.transform);
			}
			else
			{
				DelegetManager.DoSummaryEnd ();
			}
		}
	}

	void HandlerExitBattle(bool flag)
	{
		ClearMonster (false);
		WaveTypes waveType = (WaveTypes)DataManager.WaveDB.GetDataByNameByID<int> (_CurWaveID, "WaveType");
		if (waveType == WaveTypes.WT_Boss && flag)
		{
			//退出boss战斗，则倒退到上一波
			Singleton<PlayerManager>.Instance.LastPassWaveID = _CurWaveID - 100;
		}
	}

	/// <summary>
	/// Path delays are milliseconds, scaled by 0.001. Example: delays of 0, 1500 and 3000 spawn the
	/// formations at 0 s, 1.5 s and 3 s. The smallest delay is 0, so the state becomes
	/// BS_Monster_Walk at once. BS_Monster_End follows at 3000 + 200 ms = 3.2 s. CheckWin only acts
	/// in BS_Monster_End, so the extra 200 ms keeps the empty-list test from firing before the last
	/// formation exists.
	/// </summary>
	void ContinueBattle()
	{
		PlayBeginEffect ();

		int pd1 = DataManager.WaveDB.GetDataByNameByID<int> (_CurWaveID, "PathDelay1");
		int pd2 = DataManager.WaveDB.GetDataByNameByID<int> (_CurWaveID, "PathDelay2");
		int pd3 = DataManager.WaveDB.GetDataByNameByID<int> (_CurWaveID, "PathDelay3");
		StartCoroutine (Utils.DelayFunction (pd1 * 0.001f , BuildFormation1));
		StartCoroutine (Utils.DelayFunction (pd2 * 0.001f , BuildFormation2));
		StartCoroutine (Utils.DelayFunction (pd3 * 0.001f , BuildFormation3));

		int minTime = Utils.GetMin (Utils.GetMin (pd1, pd2), pd3);
		if (minTime > 0)
		{
			StartCoroutine (Utils.DelayFunction (minTime * 0.001f,  
                        delegate() { _BattleState = BattleStates.BS_Monster_Walk; }));
		}
		else
		{
			_BattleState = BattleStates.BS_Monster_Walk;
		}

		int maxTime = Utils.GetMax (Utils.GetMax (pd1, pd2), pd3);
		maxTime += 200;
		StartCoroutine (Utils.DelayFunction (maxTime * 0.001f, delegate() 
		{
			_BattleState = BattleStates.BS_Monster_End;

		}));
	}

	/// <summary>
	/// 继续boss战斗
	/// </summary>
	void ContinueBossBattle()
	{
		GameObject guideParent = GameObject.FindGameObjectWithTag("Guide");
		Utils.CreatePrefab (m_SummaryPrefab, guideParent.transform);
	}

	void BossWaveEnd()
	{
		BeginBattle ();
		ContinueBattle ();
	}

    /// <summary>
    /// Boss waves always get the start banner. Normal waves get it only while not yet counted as
    /// passed, so replayed waves start without it.
    /// </summary>
    void PlayBeginEffect()
    {
        WaveTypes waveType = (WaveTypes)DataManager.WaveDB.GetDataByNameByID<int>(_CurWaveID, "WaveType");
        if (waveType == WaveTypes.WT_Boss || !Singleton<PlayerManager>.Instance.PassWave(_CurWaveID))
        {
            string effectName = "waveBegin";
            if (waveType == WaveTypes.WT_Boss)
            {
                effectName = "bossBegin";
            }
            GameObject effectObj = Utils.CreatePrefab(m_EffectPrefab, transform);
            effectObj.transform.localPosition = new Vector3(0, 360f, 0);
            EffectController controller = effectObj.GetComponent<EffectController>();
            controller.CreateEffect(0, 0, effectName, false, 500);
        }
    }

    void PlayEndEffect()
    {
        GameObject effectObj = Utils.CreatePrefab(m_EffectPrefab, transform);
        effectObj.transform.localPosition = new Vector3(0, 360f, 0);
        EffectController controller = effectObj.GetComponent<EffectController>();
        controller.CreateEffect(0, 0, "bossBegin3", false, 500);
    }

	/// <summary>
	/// 初始化建筑物
	/// </summary>
	void InitBuilding()
	{
		// Holds building IDs separated by ';'. For example, 3;7 creates and records two buildings,
		// while an empty value creates none.
		string initBuilding = DataManager.WaveDB.GetDataByNameByID<string> (_CurWaveID, "InitBuilding");
		if (string.IsNullOrEmpty (initBuilding))
		{
			return;
		}
		string[] buildArray = initBuilding.Split(new char[]{';'});
		for (int i = 0; i < buildArray.Length; ++i)
		{
			int buildID = Convert.ToInt32 (buildArray[i]);
			GameObject buildingObj = Utils.CreatePrefab (m_BuildingPrefab, transform);
			BuildingController controller = buildingObj.GetComponent<BuildingController> ();
			controller.SetData (buildID);
			_BuildingList.Add (buildID);
		}
	}

	/// <summary>
	/// 建筑物创建
	/// </summary>
	void BuildingCreate(int buildID)
	{
		// _BuildingList holds each building's current level ID. A known ID is swapped for its
		// NextID: [5] with NextID 6 becomes [6] and DoBuildingUpdate(5, 6) is raised. A NextID of
		// 0 or less leaves the list unchanged. An unknown ID creates a new building.
		if (_BuildingList.Contains(buildID))
		{
			int nextID = DataManager.BuildingDB.GetDataByNameByID<int> (buildID, "NextID");
			if (nextID > 0)
			{
				//这两句必须先执行移除，在执行添加，因为建筑升级，前后的id相同，会导致buildID和_BuildingList.Remove冲突
				_BuildingList.Remove (buildID);
				_BuildingList.Add (nextID);
				DelegetManager.DoBuildingUpdate (buildID, nextID);
			}
		}
		else
		{
			GameObject buildingObj = Utils.CreatePrefab (m_BuildingPrefab, transform);
			BuildingController controller = buildingObj.GetComponent<BuildingController> ();
			controller.SetData (buildID);
			_BuildingList.Add (buildID);
		}

		CheckBuilding ();
	}

	/// <summary>
	/// 陷阱创建
	/// </summary>
	void TrapCreate(int buildID , Vector3 pos , MonsterPathTypes type , int attack , bool crit , int buffID , string effec1 , string effect2)
	{
		// Traps are parented under m_BuildList, and each trap ID is recorded only once. Unlike
		// BuildingCreate, this does not run CheckBuilding.
		GameObject buildingObj = Utils.CreatePrefab (m_BuildingPrefab, m_BuildList);
		BuildingController controller = buildingObj.GetComponent<BuildingController> ();
		controller.SetTrapData (buildID, pos, type, attack , crit , buffID , effec1, effect2);
		if (!_BuildingList.Contains(buildID))
		{
			_BuildingList.Add (buildID);
		}
	}


	/// <summary>
	/// 改变战斗地图的背景
	/// </summary>
	void ChangeBattleMap(string mapName)
	{
		// Reloads only when the texture name differs. _Map only ever holds textures loaded here,
		// so the texture first assigned to m_Bg is never unloaded.
		if (m_Bg.texture.name != mapName)
		{
			if (_Map != null)
			{
				Resources.UnloadAsset(_Map);
				_Map = null;
			}
			_Map = Resources.Load<Texture2D> (string.Format ("{0}/{1}", "Textures", mapName));
			m_Bg.texture = _Map;
		}
	}

	/// <summary>
	/// 创建怪物
	/// </summary>
	MonsterController CreateMonster(int monsterID)
	{
		// The text after the prefab name's first 13 characters is parsed as a number. That number
		// minus 1 indexes the 43-slot cache, so suffix 7 uses slot 6 and suffixes must be 1 to 43.
		// An empty slot falls back to Resources.Load.
		int actorID = DataManager.MonsterDB.GetDataByNameByID<int> (monsterID, "ActorID");
		string prefabName = DataManager.ActorDB.GetDataByNameByID<string> (actorID, "PrefabName");
		int monsterIndex = Convert.ToInt32(prefabName.Substring(13)) - 1;
		GameObject monsterPrefab = null;
		if (_MonsterPrefabArray[monsterIndex] != null)
		{
			monsterPrefab = _MonsterPrefabArray[monsterIndex];
		}
		else
		{
			monsterPrefab = Resources.Load(string.Format("Prefabs/Monster/{0}", prefabName)) as GameObject;
		}
		GameObject monsterObj = Utils.CreatePrefab (monsterPrefab, m_MonsterPool.transform);
		MonsterController controller = monsterObj.GetComponent<MonsterController> ();
		return controller;
	}

	/// <summary>
	/// 创建上路编队
	/// </summary>
	public void BuildFormation1()
	{
		// Empty entries are skipped. Each offset adds the previous entry's MonsterDistance: for
		// 101;102;103 with distances 50 and 30 the offsets are 0, 50 and 80. IDs of 0 or less
		// spawn nothing. BuildFormation2 and 3 repeat this for Path2 and Path3.
		string formation = DataManager.WaveDB.GetDataByNameByID<string> (_CurWaveID, "Path1");
		string[] path1Array = formation.Split(new char[]{';'});

		int formationDistance = 0;
		for (int i = 0; i < path1Array.Length; ++i)
		{
			if(!string.IsNullOrEmpty(path1Array[i]))
			{
				int monsterID = Convert.ToInt32(path1Array[i]);
				if (i > 0)
				{
					int preMonsterID = Convert.ToInt32(path1Array[i-1]);
					formationDistance += DataManager.MonsterDB.GetDataByNameByID<int> (preMonsterID, "MonsterDistance");
				}
				if (monsterID > 0)
				{
					MonsterController controller = CreateMonster(monsterID);
					controller.SetData (monsterID, formationDistance , MonsterPathTypes.MPT_UpPath, GenerateIndex() , i);
					_MonsterList.Add (controller);
				}
			}
		}
	}

	/// <summary>
	/// 创建中路编队
	/// </summary>
	public void BuildFormation2()
	{
		string formation = DataManager.WaveDB.GetDataByNameByID<string> (_CurWaveID, "Path2");
		string[] path2Array = formation.Split(new char[]{';'});

		int formationDistance = 0;
		for (int i = 0; i < path2Array.Length; ++i)
		{
			if(!string.IsNullOrEmpty(path2Array[i]))
			{
				int monsterID = Convert.ToInt32(path2Array[i]);
				if (i > 0)
				{
					int preMonsterID = Convert.ToInt32(path2Array[i-1]);
					formationDistance += DataManager.MonsterDB.GetDataByNameByID<int> (preMonsterID, "MonsterDistance");
				}
				if (monsterID > 0)
				{
					MonsterController controller = CreateMonster(monsterID);
					controller.SetData (monsterID, formationDistance, MonsterPathTypes.MPT_MiddlePath, GenerateIndex(), i);
					_MonsterList.Add (controller);
				}
			}
		}
	}

	/// <summary>
	/// 创建下路编队
	/// </summary>
	public void BuildFormation3()
	{
		string formation = DataManager.WaveDB.GetDataByNameByID<string> (_CurWaveID, "Path3");
		string[] path3Array = formation.Split(new char[]{';'});

		int formationDistance = 0;
		for (int i = 0; i < path3Array.Length; ++i)
		{
			if(!string.IsNullOrEmpty(path3Array[i]))
			{
				int monsterID = Convert.ToInt32(path3Array[i]);
				if (i > 0)
				{
					int preMonsterID = Convert.ToInt32(path3Array[i-1]);
					formationDistance += DataManager.MonsterDB.GetDataByNameByID<int> (preMonsterID, "MonsterDistance");
				}
				if (monsterID > 0)
				{
					MonsterController controller = CreateMonster(monsterID);
					controller.SetData (monsterID, formationDistance, MonsterPathTypes.MPT_DownPath, GenerateIndex() , i);
					_MonsterList.Add (controller);
				}
			}
		}
	}

	/// <summary>
	/// Gives each spawned or summoned monster a unique, rising value: 10001 first after a reset,
	/// since ClearMonster sets the counter back to 10000.
	/// </summary>
	int GenerateIndex()
	{
		++_Index;
		return _Index;
	}

	/// <summary>
	/// 跳转波次
	/// </summary>
	void JumpWave(int waveID)
	{
		// With LastPassWaveID set to waveID, BeginBattle plays waveID's NextWaveID, not waveID
		// itself.
		Singleton<PlayerManager>.Instance.LastPassWaveID = waveID;
		ClearMonster (true);

		BeginBattle ();
		ContinueBattle ();
	}

	/// <summary>
	/// 怪物死亡胜利
	/// </summary>
	void WinWave()
	{
		// A boss win records the wave and raises DoPassBossWave. A normal win loads the next wave
		// but does not call ContinueBattle, so its monsters appear only when ContinueBattle runs
		// later.
		ClearMonster (false);
		WaveTypes waveType = (WaveTypes)DataManager.WaveDB.GetDataByNameByID<int> (_CurWaveID, "WaveType");
		if (waveType == WaveTypes.WT_Boss)
		{
			Singleton<PlayerManager>.Instance.LastPassWaveID = _CurWaveID;
			DelegetManager.DoPassBossWave ();
		}
		else
		{
			if (waveType == WaveTypes.WT_End && Singleton<PlayerManager>.Instance.PassWave(_CurWaveID))
			{
				//重复通关boss波次，继续下一轮循环
				Singleton<PlayerManager>.Instance.LastPassWaveID = _CurWaveID - 99;

				BeginBattle();
				ContinueBattle();
			}
			else
			{
				Singleton<PlayerManager>.Instance.LastPassWaveID = _CurWaveID;
				BeginBattle();
				DelegetManager.DoPassWave();
			}
		}

		DelegetManager.DoRefreshGunLockUI ();
	}

	/// <summary>
	/// 失败怪物进入建筑物
	/// </summary>
	void LoseWave(bool flag = true)
	{
		// A lost boss wave moves LastPassWaveID back by 100, so the next BeginBattle starts from
		// that ID's NextWaveID. PlayEndEffect starts the effect that BattleEffectComplete waits
		// for.
		ClearMonster (true);
		WaveTypes waveType = (WaveTypes)DataManager.WaveDB.GetDataByNameByID<int> (_CurWaveID, "WaveType");
		if (waveType == WaveTypes.WT_Boss)
		{
			Singleton<PlayerManager>.Instance.LastPassWaveID = _CurWaveID - 100;
		}

		PlayEndEffect ();
	}

	/// <summary>
	/// StopAllCoroutines cancels pending spawns, ContinueBattle's state timers and any pending
	/// _RepeatClick reset. BS_End stops CheckWin from resolving the wave twice. _MonsterList
	/// shrinks only in RecycleMonster.
	/// </summary>
	void ClearMonster(bool flag)
	{
		StopAllCoroutines ();
		_BattleState = BattleStates.BS_End;
		DelegetManager.DoClearMonster (flag);
		_Index = 10000;
	}

	/// <summary>
	/// While m_StopWorking is above 0, no checks run and no wave time accumulates.
	/// </summary>
	void Update()
	{
		if (Singleton<GlobalVariableManager>.Instance.m_StopWorking <= 0)
		{
			CheckWin ();
		}
	}

	/// <summary>
	/// 检测胜利
	/// </summary>
	void CheckWin()
	{
		if (_PassTimeStep > 0)
		{
			_PassTimeDelta += Time.deltaTime;
		}

		if (_BattleState == BattleStates.BS_Monster_End)
		{
			if (_MonsterList.Count == 0)
			{
				CheckWinNoMonster ();
			}
			else
			{
				CheckPassTime ();
			}
		}
	}

	/// <summary>
	/// 当没有怪物的时候进行通关检查
	/// </summary>
	void CheckWinNoMonster()
	{
		// Building rule: the wave is lost if all PassBuilding IDs are present and won if any is
		// missing. Time rule: with LimitTime 60, the wave is won if the last monster is gone at
		// 58.5 s and lost at 60.2 s. Other pass types do nothing.
		switch (_PassType)
		{
			case PassTypes.PT_Building:
				bool allBuildingHas = true;
				string passBuilding = DataManager.WaveDB.GetDataByNameByID<string> (_CurWaveID, "PassBuilding");
				string[] array = passBuilding.Split(new char[]{';'});
				for (int i = 0; i < array.Length; ++i)
				{
					int buildID = Convert.ToInt32 (array[i]);
					if (!_BuildingList.Contains (buildID))
					{
						allBuildingHas = false;
						break;
					}
				}
				if (allBuildingHas)
				{
					//建筑物胜利，怪物剩下
					LoseWave ();
				}
				else
				{
					WinWave ();
				}
			break;
			case PassTypes.PT_KillAll:
				WinWave ();
			break;
			case PassTypes.PT_LimitTime:
				if (_PassTimeDelta > _PassTimeStep)
				{
					LoseWave ();
				}
				else
				{
					WinWave ();
				}
			break;
		}
	}

	/// <summary>
	/// Can only lose the wave. Placing the last required building ends it immediately, even while
	/// monsters are alive.
	/// </summary>
	void CheckBuilding()
	{
		switch (_PassType)
		{
		case PassTypes.PT_Building:
			bool allBuildingHas = true;
			string passBuilding = DataManager.WaveDB.GetDataByNameByID<string> (_CurWaveID, "PassBuilding");
			string[] array = passBuilding.Split(new char[]{';'});
			for (int i = 0; i < array.Length; ++i)
            {
				int buildID = Convert.ToInt32 (array[i]);
				if (!_BuildingList.Contains (buildID))
				{
					allBuildingHas = false;
					break;
				}
			}
			if (allBuildingHas)
			{
				//建筑物胜利，怪物剩下
				LoseWave ();
			}
			break;
		}
	}

	/// <summary>
	/// Subtracting 1 rather than zeroing carries fractions over. _TimeLeft is clamped at 0, so the
	/// loss test keeps running. Example: with LimitTime 30, the first tick after 30 s of wave time
	/// calls LoseWave.
	/// </summary>
	void CheckPassTime()
	{
		if (_PassType == PassTypes.PT_LimitTime && _TimeLeft >= 0)
		{
			_CheckTimeDelta += Time.deltaTime;
			if (_CheckTimeDelta > 1f)
			{
				_CheckTimeDelta -= 1f;
				_TimeLeft--;
				if (_TimeLeft < 0)
				{
					_TimeLeft = 0;
				}
				m_BattleTime.text = string.Format ("{0}s", _TimeLeft);

				if (_PassTimeDelta > _PassTimeStep)
				{
					//超时失败
					LoseWave ();
				}
			}
		}
	}

	/// <summary>
	/// 回收怪物
	/// </summary>
	void RecycleMonster(MonsterController mc)
	{
		// Removal from _MonsterList is what lets CheckWin see an empty list.
		if (mc == null)
		{
			return;
		}
		_MonsterList.Remove (mc);
		Destroy (mc.gameObject);
	}

	/// <summary>
	/// Returns the live list itself, so callers see later spawns and removals.
	/// </summary>
	public List<MonsterController> GetMonsterList()
	{
		return _MonsterList;
	}

	/// <summary>
	/// 怪物召唤另外的怪物
	/// </summary>
	void SummonMonster(int monsterID , Vector3 bornPos , int direct , MonsterSummonBornOffset offset)
	{
		// Summoned monsters join _MonsterList, so the wave cannot be won until they die too.
		if (monsterID > 0)
		{
			MonsterController controller = CreateMonster(monsterID);
			controller.SetDataBySummon(monsterID, bornPos, direct , GenerateIndex(), offset);
			controller.CreateEffect("summonsmog", false, 0, Vector3.zero);
			_MonsterList.Add (controller);
		}
	}

	/// <summary>
	/// 我要挑战boss
	/// </summary>
	public void FightBoss()
	{
		// WaveIndex 13 gives 10 − 3 − 1 = 6, so JumpWave receives _CurWaveID + 6; WaveIndex 19
		// gives 0. The 0.5 s guard reset starts after JumpWave, whose ClearMonster stops all
		// coroutines.
		if (_RepeatClick)
		{
			return;
		}
		_RepeatClick = true;

		//直接跳转到当前最近的boss波次
		int waveIndex = DataManager.WaveDB.GetDataByNameByID<int> (_CurWaveID, "WaveIndex");
		int countToBoss = 10 - (waveIndex % 10) - 1;
		JumpWave(_CurWaveID + countToBoss);

		StartCoroutine (Utils.DelayFunction (0.5f, delegate() 
		{
			_RepeatClick = false;
		}));
	}

	/// <summary>
	/// 离开boss
	/// </summary>
	public void LeaveBoss()
	{
		if (_RepeatClick)
		{
			return;
		}
		_RepeatClick = true;

		LoseWave(false);

		StartCoroutine (Utils.DelayFunction (0.5f, delegate()
        {
			_RepeatClick = false;
		}));
	}

	/// <summary>
	/// A boss wave shows the leave button and boss icon, overriding the first block. A passed
	/// normal wave shows the fight button. An unpassed one shows only the wave icon.
	/// </summary>
	void SetFightBossBtn()
	{
		if (Singleton<PlayerManager>.Instance.PassWave(_CurWaveID))
		{
			m_WaveBossLeave.SetActive(false);
			m_WaveBossFight.SetActive(true);
			m_WaveIcon.SetActive(false);
			m_BossWaveIcon.SetActive(true);
		}
		else
		{
			m_WaveBossLeave.SetActive(false);
			m_WaveBossFight.SetActive(false);
			m_WaveIcon.SetActive(true);
			m_BossWaveIcon.SetActive(false);
		}

		WaveTypes waveType = (WaveTypes)DataManager.WaveDB.GetDataByNameByID<int> (_CurWaveID, "WaveType");
		if (waveType == WaveTypes.WT_Boss)
		{
			m_WaveBossLeave.SetActive(true);
			m_WaveBossFight.SetActive(false);
			m_WaveIcon.SetActive(false);
			m_BossWaveIcon.SetActive(true);
		}
	}

	/// <summary>
	/// 播放战斗背景音乐
	/// </summary>
	void PlayBattleMusic()
	{
		// An empty name keeps the current music. A new name stops the old source and unloads the
		// old clip, but only when a source exists.
		string musicName = DataManager.WaveDB.GetDataByNameByID<string> (_CurWaveID, "BattleMusic");
		if (string.IsNullOrEmpty (musicName))
		{
			return;
		}

		if (_BgMusic == null)
        {
			_BgMusic = Resources.Load(string.Format("Music/{0}", musicName)) as AudioClip;
			_BgMusicSource = SingletonMonoBehaviour<AudioManager>.Instance.PlayMusic(_BgMusic);
		}
		else if (_BgMusic.name != musicName)
		{
			if (_BgMusicSource != null)
			{
				SingletonMonoBehaviour<AudioManager>.Instance.StopSound(_BgMusicSource);
				Resources.UnloadAsset(_BgMusic);
			}
			_BgMusic = Resources.Load(string.Format("Music/{0}", musicName)) as AudioClip;
			_BgMusicSource = SingletonMonoBehaviour<AudioManager>.Instance.PlayMusic(_BgMusic);
		}
	}
}
