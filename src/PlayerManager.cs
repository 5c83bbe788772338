/*
 * Keeps the player's saved state in one singleton: currencies, wave progress, owned guns and their
 * slots, board cells, item stacks, achievement and daily counters, daily tasks, guide progress,
 * settings and two countdown timers. Init must run first. It reads each scalar key from
 * PlayerPrefs with a default, deserializes the JSON list keys with LitJson, then lets
 * CheckTodayTime apply the daily reset. Most mutators follow one pattern: change the field, write
 * its key, call PlayerPrefs.Save, and for gold, diamonds, guns and items fire a DelegetManager
 * event. Timers are stored as end-time strings and read back as seconds remaining from now.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Field values are only loaded by Init; properties read before it return the field initializer
/// values of null, 0, empty strings or empty lists.
/// </summary>
public class PlayerManager : Singleton<PlayerManager>
{
	private string _UserName;

	/// <summary>
	/// Gold is held as a string of digits. AddGold, CostGold and HasEnoughGold turn their amounts
	/// into strings with ToString, and Utils.StringAdd, StringSub and IsBig do the arithmetic and
	/// the comparison on those strings.
	/// </summary>
	private string _Gold;

	private int _Diamond;

	private int _Language;

	private int _GiftNumber;

	/// <summary>
	/// This is the resettable current wave. Its setter pushes _PassMaxWaveID up, so this value can
	/// drop back to 0 while the maximum stays.
	/// </summary>
	private int _LastPassWaveID;

	private int _DayBuffCount;

	private int _TodayDayTime;

	private int _AngerNumber;

	/// <summary>
	/// Only AddExitTime sets this, in yyyyMMddHHmmss form. It stays null until the first call,
	/// because Init passes null as the default.
	/// </summary>
	private string _ExitTime; 

	private int _KillBossID;

	private float _MusicVolume;

	private float _SoundVolume;

	private int _PassMaxWaveID;

	/// <summary>
	/// Holds the moment the energy runs out. It is written with DateTime.ToString and parsed with
	/// Convert.ToDateTime, so both sides use the current culture's format. Remaining energy is the
	/// number of seconds between now and this moment.
	/// </summary>
	private string _EnergyEndTime = string.Empty;

	private List<int> _AchieveDoneList = new List<int>();

	private List<int> _AchieveTipsList = new List<int>();

	/// <summary>
	/// Lifetime counters, one entry per AchieveCompleteTypes value, saved under the "condtions"
	/// key.
	/// </summary>
	private List<AchievementCompleteCondition> _ConditionList = new List<AchievementCompleteCondition>();

	/// <summary>
	/// Daily copy of the counters, saved under "todayCondtions"; on a new day the counts are zeroed
	/// but the entries stay.
	/// </summary>
	private List<AchievementCompleteCondition> _TodayConditionList = new List<AchievementCompleteCondition>();

	private List<GunModel> _GunPackage = new List<GunModel>();

	/// <summary>
	/// Board cell snapshots, written by SetGridList and emptied by ResetGridList.
	/// </summary>
	private List<GridModel> _GridList = new List<GridModel>();

	private List<ItemModel> _LevelMaterialList = new List<ItemModel>();

	private List<ItemModel> _TrainStoneList = new List<ItemModel>();

	private List<DailyTaskModel> _DailyTaskList = new List<DailyTaskModel>();

	private List<int> _GuideList = new List<int>();

	/// <summary>
	/// End of the gold lottery cooldown, in the same culture-formatted form as _EnergyEndTime; an
	/// empty string means no cooldown.
	/// </summary>
	private string _GoldLotteryTime = string.Empty;

	public void Init()
	{
		// With no saved key the end time is now, so a first launch starts with zero seconds of
		// energy.
		_EnergyEndTime = PlayerPrefs.GetString("EnergyTime", System.DateTime.Now.ToString());
		_AngerNumber = PlayerPrefs.GetInt("AngerNumber", 0);
		_GiftNumber = PlayerPrefs.GetInt("GiftNumber", 7);
		_UserName = PlayerPrefs.GetString("UserName", string.Empty);
		_Gold = PlayerPrefs.GetString("PlayerGold", "999999999");
		_Diamond = PlayerPrefs.GetInt("PlayerDiamond", 999999999);
		_DayBuffCount = PlayerPrefs.GetInt("DayBuffCount", 10);
		_LastPassWaveID = PlayerPrefs.GetInt("LastPassWaveID", 0);
		_MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 1.0f);
		_SoundVolume = PlayerPrefs.GetFloat("SoundVolume", 1.0f);
		_ExitTime = PlayerPrefs.GetString("PlayerExitTime", null);
		_KillBossID = PlayerPrefs.GetInt("PlayerKillBossID", 0);
		_PassMaxWaveID = PlayerPrefs.GetInt("PassMaxWaveID", 0);
		_Language = PlayerPrefs.GetInt("Language", 0);
		_GoldLotteryTime = PlayerPrefs.GetString("GoldLotteryTime", string.Empty);

		// Each list loader either clears its field list or replaces it with a newly deserialized
		// one. A reference taken from a list property before Init may therefore not be the live
		// list afterwards.
		GetGunPackageList();
		GetAchieveDoneList();
		GetAchieveTipsList();
		GetConditionList();
		GetTodayConditionList();
		GetGridList();
		GetLevelMaterialList();
		GetTrainStoneList();
		GetDailyTaskList();
		GetGuideList();

		// This runs after the reads above, so a new day resets the loaded counters and lists.
		CheckTodayTime();
	}

	public void AddDefaultGun()
	{
		// Seeds the starting gun only when neither gun 11006 nor gun 10006 is owned; after one run
		// gun 10006 is found, so a second call changes nothing. It creates gun 10006 in slot 1,
		// calls EquipGun(1) and saves the package directly, without the refresh events that
		// AddItem fires for guns.
		GunModel gun1 = GetGunByID(11006);
		GunModel gun2 = GetGunByID(10006);

		if (gun1 == null && gun2 == null)
		{
			gun2 = new GunModel(10006);
			gun2.SlotIndex = 1;
			gun2.EquipGun(1);

			_GunPackage.Add(gun2);


			PlayerPrefs.SetString("GunPackage", LitJson.JsonMapper.ToJson(_GunPackage));
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 当前游戏语言
	/// </summary>
	public int Language
	{
		get { return _Language; }
		set
		{
			_Language = value;
			PlayerPrefs.SetInt("Language", _Language);
			PlayerPrefs.Save();
		}
	}

	#region 复活
	public int DayBuffCount
	{
		get { return _DayBuffCount; }
	}

	private void ResetDayBuffCount()
	{
		// Ten is also the Init default, so a new day gives the same count as a first launch.
		_DayBuffCount = 10;

		PlayerPrefs.SetInt("DayBuffCount", _DayBuffCount);
		PlayerPrefs.Save();
	}

	public void CostDayBuffCount()
	{
		// Decrements by one and clamps at zero. At 0 the count stays 0, but the key is still
		// written.
		_DayBuffCount = _DayBuffCount - 1;
		if(_DayBuffCount < 0)
		{
			_DayBuffCount = 0;
		}
		
		PlayerPrefs.SetInt("DayBuffCount", _DayBuffCount);
		PlayerPrefs.Save();
	}
	#endregion

	#region 离线收益

	public string ExitTime
	{
		get { return _ExitTime; }
	}

	public void AddExitTime()
	{
		// Stored as a fixed yyyyMMddHHmmss string, unlike the culture-formatted energy and lottery
		// timers, so anything that reads ExitTime must parse it with this exact format.
		_ExitTime = System.DateTime.Now.ToString("yyyyMMddHHmmss");
		PlayerPrefs.SetString("PlayerExitTime", _ExitTime);
		PlayerPrefs.Save();
	}
	#endregion

	#region 钻石管理
	public int Diamond
	{
		get 
		{
			return _Diamond;
		}
	}

	public void AddDiamond(int number)
	{
		// Zero and negative amounts are ignored entirely: no write and no DoDiamondUpdate event.
		if (number > 0)
		{
			_Diamond += number;

			PlayerPrefs.SetInt("PlayerDiamond", _Diamond);
			PlayerPrefs.Save();

			DelegetManager.DoDiamondUpdate();
		}
	}

	public void CostDiamond(int number)
	{
		// Only positive amounts apply, and no balance check is made here; HasEnoughDiamond is the
		// separate test. Each spend calls AddCount once on AT_CostDiamondCount in both the
		// lifetime and the daily lists, whatever the amount, so the counter tracks the number of
		// spends, not the diamonds spent.
		if (number > 0)
		{
			_Diamond -= number;

			PlayerPrefs.SetInt("PlayerDiamond", _Diamond);
			PlayerPrefs.Save();

			DelegetManager.DoDiamondUpdate();
			
			AddCondition(AchieveCompleteTypes.AT_CostDiamondCount);
			AddTodayCondation(AchieveCompleteTypes.AT_CostDiamondCount);
		}
	}

	/// <summary>
	/// 是否有足够的钻石
	/// </summary>
	/// <returns><c>true</c> if this instance has enough diamond the specified number; otherwise, <c>false</c>.</returns>
	/// <param name="number">Number.</param>
	public bool HasEnoughDiamond(int number)
	{
		// The test is inclusive: a balance of 50 is enough for 50. Any number of 0 or below
		// returns true.
		if (_Diamond >= number)
		{
			return true;
		}

		return false;
	}
	#endregion

	#region 金币管理
	public string Gold
	{
		get { return _Gold; }
	}

	/// <summary>
	/// 添加金币
	/// </summary>
	/// <param name="number">Number.</param>
	public void AddGold(long number)
	{
		// The long is formatted as digits before Utils.StringAdd, so amounts beyond int range
		// still reach the string sum.
		_Gold = Utils.StringAdd(_Gold, number.ToString());

		PlayerPrefs.SetString("PlayerGold", _Gold);
		PlayerPrefs.Save();

		DelegetManager.DoGoldUpdate();
	}

	/// <summary>
	/// 消费金币
	/// </summary>
	/// <param name="number">Number.</param>
	public void CostGold(int number)
	{
		// No balance check here. CostItem is the path that tests HasEnoughGold first and falls
		// back to ZeroGold.
		_Gold = Utils.StringSub(_Gold, number.ToString());

		PlayerPrefs.SetString("PlayerGold", _Gold);
		PlayerPrefs.Save();

		DelegetManager.DoGoldUpdate();
	}

	/// <summary>
	/// 金币清零
	/// </summary>
	public void ZeroGold()
	{
		_Gold = "0";
		PlayerPrefs.SetString("PlayerGold", _Gold);
		PlayerPrefs.Save();

		DelegetManager.DoGoldUpdate();
	}
		
	/// <summary>
	/// 是否有足够的金币
	/// </summary>
	/// <returns><c>true</c> if this instance has enough gold the specified number; otherwise, <c>false</c>.</returns>
	/// <param name="number">Number.</param>
	public bool HasEnoughGold(int number)
	{
		if(Utils.IsBig(_Gold, number.ToString()) == true)
		{
			return true;
		}

		return false;
	}
	#endregion

	#region 游戏日志
	public int GiftNumber
	{
		get { return _GiftNumber; }
		set
		{
			_GiftNumber = value;
			PlayerPrefs.SetInt("GiftNumber", _GiftNumber);
			PlayerPrefs.Save();
		}
	}
	#endregion

	#region 上一关
	public int LastPassWaveID
	{
		get { return _LastPassWaveID; }
		set
		{
			// Raises the high-water mark through the PassMaxWaveID setter, which saves its own
			// key. Example: with a maximum of 12, setting 13 makes the maximum 13; setting 5
			// afterwards leaves it at 12.
			_LastPassWaveID = value;

			// 如果上一波大于最大波数，说明是下一关了
			if(_LastPassWaveID > PassMaxWaveID)
			{
				PassMaxWaveID = _LastPassWaveID;
			}

			PlayerPrefs.SetInt("LastPassWaveID", _LastPassWaveID);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 清除上一关
	/// </summary>
	public void ResetLastPassWaveID()
	{
		// Only the current wave returns to 0 here. PassMaxWaveID is untouched and is reset
		// separately by RestartPlayerData.
		_LastPassWaveID = 0;

		PlayerPrefs.SetInt("LastPassWaveID", _LastPassWaveID);
		PlayerPrefs.Save();
	}
	#endregion

	#region 炮位信息
	/// <summary>
	/// 根据炮位ID获得炮位信息
	/// </summary>
	/// <returns>The slot by index.</returns>
	/// <param name="index">Index.</param>
	public GunModel GetGunBySlotIndex(int index)
	{
		// Returns the first gun whose SlotIndex matches. SlotIndex 0 marks an unequipped gun
		// elsewhere in this class, so asking for 0 returns the first unequipped gun rather than
		// null.
		for(int i = 0; i < _GunPackage.Count; i++)
		{
			GunModel gun = _GunPackage[i];

			if(gun != null && gun.SlotIndex == index)
			{
				return _GunPackage[i];
			}
		}

		return null;
	}

	public GunModel GetGunByID(int gunID)
	{
		// IDs of zero or below return null without scanning.
		if(gunID > 0)
		{
			for(int i = 0; i < _GunPackage.Count; i++)
			{
				GunModel gun = _GunPackage[i];

				if(gun != null && gunID == gun.ID)
				{
					return _GunPackage[i];
				}
			}
		}

		return null;
	}

	/// <summary>
	/// 获取全部炮塔的总伤害
	/// </summary>
	/// <returns>The max attack.</returns>
	public int GetMaxAttack()
	{
		// Sums Attack over equipped guns only, those with SlotIndex above 0; an empty package
		// gives 0.
		int attack = 0;

		for(int i = 0; i < _GunPackage.Count; i++)
		{
			GunModel gun = _GunPackage[i];

			if(gun != null && gun.SlotIndex > 0)
			{
				attack += gun.Attack;
			}
		}

		return attack;
	}
	#endregion

	#region 成就
	/// <summary>
	/// 获取成就完成列表
	/// </summary>
	/// <returns>The achieve done list.</returns>
	private void GetAchieveDoneList()
	{
		// A missing key clears the list in place. Saved data replaces the list with a new object,
		// so callers should read the field afresh rather than keep a reference to the old list.
		string data = PlayerPrefs.GetString("PlayerAchievement", string.Empty);
		
		if(string.IsNullOrEmpty(data))
		{
			_AchieveDoneList.Clear();
		}
		else
		{
			_AchieveDoneList = LitJson.JsonMapper.ToObject<List<int>>(data);
		}
	}

	/// <summary>
	/// 添加已完成的成就
	/// </summary>
	/// <param name="indexID">Index I.</param>
	public void AddAchieveDoneList(int indexID)
	{
		// Duplicate IDs are ignored, and nothing is written unless a new ID is added.
		if(_AchieveDoneList != null)
		{
			if(!CheckAchieveDone(indexID))
			{
				_AchieveDoneList.Add(indexID);

				PlayerPrefs.SetString("PlayerAchievement", LitJson.JsonMapper.ToJson(_AchieveDoneList));
				PlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// 检查需要完成的成就
	/// </summary>
	/// <param name="indexID">Index I.</param>
	public bool CheckAchieveDone(int indexID)
	{
		return _AchieveDoneList.Contains(indexID);
	}
	#endregion

	#region 成就提示

	/// <summary>
	/// 获取成就提示
	/// </summary>
	private void GetAchieveTipsList()
	{
		string data = PlayerPrefs.GetString("PlayerAchievementTips", string.Empty);
		
		if(string.IsNullOrEmpty(data))
		{
			_AchieveTipsList.Clear();
		}
		else
		{
			_AchieveTipsList = LitJson.JsonMapper.ToObject<List<int>>(data);
		}
	}

	/// <summary>
	/// Same dedupe-then-save pattern as AddAchieveDoneList, applied to the tips key.
	/// </summary>
	public void AddAchieveTipsList(int indexID)
	{
		if(_AchieveTipsList != null)
		{
			if(!CheckAchieveTips(indexID))
			{
				_AchieveTipsList.Add(indexID);

				PlayerPrefs.SetString("PlayerAchievementTips", LitJson.JsonMapper.ToJson(_AchieveTipsList));
				PlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// 检查需要完成的成就
	/// </summary>
	/// <param name="indexID">Index I.</param>
	public bool CheckAchieveTips(int indexID)
	{
		return _AchieveTipsList.Contains(indexID);
	}
	#endregion

	#region 上一个Boss

	public int KillBossID
	{
		get { return _KillBossID; }
		set
		{
			// Persists immediately. ResetKillBossID zeroes the value again during
			// RestartPlayerData.
			_KillBossID = value;
			PlayerPrefs.SetInt("PlayerKillBossID", value);
			PlayerPrefs.Save();
		}
	}

	private void ResetKillBossID()
	{
		_KillBossID = 0;

		PlayerPrefs.SetInt("PlayerKillBossID", _KillBossID);
		PlayerPrefs.Save();
	}

	#endregion

	#region 成就完成条件
	/// <summary>
	/// 检查成就条件列表
	/// </summary>
	public void GetConditionList()
	{
		// The key is spelled "condtions", and saved data exists under that exact spelling;
		// renaming it would start every player from fresh counters.
		string data = PlayerPrefs.GetString("condtions", string.Empty);

		// 如果为空，则默认为0
		if(string.IsNullOrEmpty(data))
		{
			// Seeds thirteen zero-count entries, one per tracked type. ResetConditionList and
			// GetTodayConditionList build the same list, so a newly tracked type must be added in
			// all three places.
			_ConditionList.Clear();

			_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_GunCount));
			_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_KillMonsterCount));
			_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_LevelUp));
			_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_TrainStoneCount));
			_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_RandomBuffCount));
			_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_CostDiamondCount));
			_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge64Count));
			_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge128Count));
			_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge256Count));
			_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge512Count));
			_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge1024Count));
			_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge2048Count));
			_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_ClickDevilCount));
		}
		else
		{
			_ConditionList = LitJson.JsonMapper.ToObject<List<AchievementCompleteCondition>>(data);
		}
	}

	/// <summary>
	/// 添加成就条件
	/// </summary>
	/// <param name="type">Type.</param>
	public void AddCondition(AchieveCompleteTypes type)
	{
		// Only the first entry of the given type is incremented. AchievementManager then maps the
		// new count to an achievement ID, and DoTipsAchievement receives that ID. If no entry
		// matches, nothing changes but the list is still saved; an empty list skips the save.
		if(_ConditionList != null)
		{
			if(_ConditionList.Count > 0)
			{
				for(int i = 0; i < _ConditionList.Count; i++)
				{
					AchievementCompleteCondition condition = _ConditionList[i];

					if(condition.type == type)
					{
						condition.AddCount();

						int achievementID = AchievementManager.Instance.GetWillDoneAchievement(type, condition.count);

						DelegetManager.DoTipsAchievement(achievementID);
						break;
					}
				}

				PlayerPrefs.SetString("condtions", LitJson.JsonMapper.ToJson(_ConditionList));
				PlayerPrefs.Save();
			}
		}
	}

	private void ResetConditionList()
	{
		// Replaces each lifetime counter with a fresh zero entry instead of zeroing it in place,
		// then saves. Code holding entries taken from ConditionList keeps the old objects.
		_ConditionList.Clear();
		_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_GunCount));
		_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_KillMonsterCount));
		_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_LevelUp));
		_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_TrainStoneCount));
		_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_RandomBuffCount));
		_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_CostDiamondCount));
		_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge64Count));
		_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge128Count));
		_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge256Count));
		_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge512Count));
		_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge1024Count));
		_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge2048Count));
		_ConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_ClickDevilCount));

		PlayerPrefs.SetString("condtions", LitJson.JsonMapper.ToJson(_ConditionList));
		PlayerPrefs.Save();
	}

	public List<AchievementCompleteCondition> ConditionList
	{
		get { return _ConditionList; }
	}
	#endregion

	#region 今日任务
	/// <summary>
	/// 检查今天成就条件列表
	/// </summary>
	public void GetTodayConditionList()
	{
		// The daily list uses its own key, "todayCondtions", with the same spelling rule and the
		// same thirteen seeded types.
		string data = PlayerPrefs.GetString("todayCondtions", string.Empty);

		// 如果为空，则默认为0
		if(string.IsNullOrEmpty(data))
		{
			_TodayConditionList.Clear();

			_TodayConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_GunCount));
			_TodayConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_KillMonsterCount));
			_TodayConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_LevelUp));
			_TodayConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_TrainStoneCount));
			_TodayConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_RandomBuffCount));
			_TodayConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_CostDiamondCount));
			_TodayConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge64Count));
			_TodayConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge128Count));
			_TodayConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge256Count));
			_TodayConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge512Count));
			_TodayConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge1024Count));
			_TodayConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_Merge2048Count));
			_TodayConditionList.Add(new AchievementCompleteCondition(AchieveCompleteTypes.AT_ClickDevilCount));
		}
		else
		{
			_TodayConditionList = LitJson.JsonMapper.ToObject<List<AchievementCompleteCondition>>(data);
		}
	}

	/// <summary>
	/// 添加成就条件
	/// </summary>
	/// <param name="type">Type.</param>
	public void AddTodayCondation(AchieveCompleteTypes type)
	{
		// Mirrors AddCondition, but without the achievement lookup or the tip event.
		if(_TodayConditionList != null)
		{
			if(_TodayConditionList.Count > 0)
			{
				for(int i = 0; i < _TodayConditionList.Count; i++)
				{
					AchievementCompleteCondition condition = _TodayConditionList[i];

					if(condition.type == type)
					{
						condition.AddCount();

						break;
					}
				}

				PlayerPrefs.SetString("todayCondtions", LitJson.JsonMapper.ToJson(_TodayConditionList));
				PlayerPrefs.Save();
			}
		}
	}

	private void ResetTodayCondition()
	{
		// Zeroes each count in place through ResetCount, keeping the entries and their order; an
		// empty list is left unsaved.
		if(_TodayConditionList != null)
		{
			if(_TodayConditionList.Count > 0)
			{
				for(int i = 0; i < _TodayConditionList.Count; i++)
				{
					AchievementCompleteCondition condition = _TodayConditionList[i];
					condition.ResetCount();
				}

				PlayerPrefs.SetString("todayCondtions", LitJson.JsonMapper.ToJson(_TodayConditionList));
				PlayerPrefs.Save();
			}
		}
	}

	/// <summary>
	/// 获取当前已完成的今日任务数量
	/// </summary>
	/// <returns>The today condition.</returns>
	/// <param name="type">Type.</param>
	/// <param name="param">Param.</param>
	public int GetTodayConditionNum(AchieveCompleteTypes type, int param)
	{
		// AT_PassWave has no counter and is answered from PassWave, giving 1 or 0. Example: with
		// PassMaxWaveID 8, param 5 gives 1 and param 9 gives 0. Other types return the first
		// matching daily count, or 0 if the type is absent.
		int curCount = 0;

		if(type == AchieveCompleteTypes.AT_PassWave)
		{
			if(PassWave(param))
			{
				curCount = 1;
			}
		}
		else
		{
			int max = _TodayConditionList.Count;
			for(int i = 0; i < max; i++)
			{
				AchievementCompleteCondition condition = _TodayConditionList[i];

				if(condition.type == type)
				{
					curCount = condition.count;

					break;
				}
			}
		}

		return curCount;
	}
	#endregion

	#region 音量设置
	/// <summary>
	/// 音乐音量
	/// </summary>
	/// <value>The music volume.</value>
	public float MusicVolume
	{
		get 
		{
			return _MusicVolume;
		}

		set 
		{
			// The volume is stored exactly as given; no clamping happens here, and SoundVolume
			// works the same way.
			_MusicVolume = value;
			PlayerPrefs.SetFloat("MusicVolume", _MusicVolume);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 音效音量
	/// </summary>
	/// <value>The sound volume.</value>
	public float SoundVolume
	{
		get 
		{
			return _SoundVolume;
		}

		set 
		{
			_SoundVolume = value;
			PlayerPrefs.SetFloat("SoundVolume", _SoundVolume);
			PlayerPrefs.Save();
		}
	}
	#endregion

	#region 用户名
	/// <summary>
	/// 用户名
	/// </summary>
	/// <value>The name of the user.</value>
	public string UserName
	{
		get 
		{ 
			return _UserName;
		}

		set 
		{
			_UserName = value;
			PlayerPrefs.SetString("UserName", _UserName);
			PlayerPrefs.Save();
		}
	}
	#endregion

	#region 炮塔管理
	public List<GunModel> GunPackage
	{
		get
		{
			return _GunPackage;
		}
	}

	public List<int> GetGunUsedList()
	{
		List<int> list = new List<int>();
		GunBagCompare gunBagComp = new GunBagCompare();
		// Sorts _GunPackage itself, so the shared package order changes. Equipped IDs are inserted
		// at SlotIndex - 1, and List.Insert throws if that index exceeds the list's current count.
		// The order GunBagCompare produces must therefore reach each slot only after all lower
		// slots. Example: slots 1 then 2 give [id1, id2], while slot 2 first would insert at index
		// 1 into an empty list.
		_GunPackage.Sort(gunBagComp.Compare);

		for(int i = 0, max = _GunPackage.Count; i < max; i++)
		{
			GunModel gun = _GunPackage[i];

			if(gun.SlotIndex > 0)
			{
				list.Insert(gun.SlotIndex - 1, gun.ID);
			}
		}

		return list;
	}

	/// <summary>
	/// Unequipped IDs are appended and equipped ones are inserted at SlotIndex - 1, which pushes
	/// earlier appends back. Example: the sorted order C (slot 0), A (slot 1), B (slot 2) gives
	/// [C], then [A, C], then [A, B, C].
	/// </summary>
	public List<int> GetGunPackageSortIDList()
	{
		List<int> list = new List<int>();

		GunBagCompare gunBagComp = new GunBagCompare();
		_GunPackage.Sort(gunBagComp.Compare);

		for(int i = 0, max = _GunPackage.Count; i < max; i++)
		{
			GunModel gun = _GunPackage[i];

			if(gun.SlotIndex > 0)
			{
				list.Insert(gun.SlotIndex - 1, gun.ID);
			}
			else
			{
				list.Add(gun.ID);
			}
		}

		return list;
	}

	public List<GunModel> GetGunBagBySort()
	{
		// Same ordering rule as GetGunPackageSortIDList, but returns the gun objects themselves
		// rather than their IDs.
		List<GunModel> gunList = new List<GunModel>();
		int max = _GunPackage.Count;
		GunBagCompare gunBagComp = new GunBagCompare();
		_GunPackage.Sort(gunBagComp.Compare);

		for(int i = 0; i < max; i++)
		{
			GunModel gun = _GunPackage[i];

			if(gun.SlotIndex > 0)
			{
				gunList.Insert(gun.SlotIndex - 1, gun);
			}
			else
			{
				gunList.Add(gun);
			}
		}

		return gunList;
	}


	/// <summary>
	/// 获取炮塔列表
	/// </summary>
	/// <returns>The gun package list.</returns>
	private void GetGunPackageList()
	{
		// A missing key clears the package; otherwise a newly deserialized list replaces it.
		string data = PlayerPrefs.GetString("GunPackage", string.Empty);

		if(string.IsNullOrEmpty(data))
		{
			_GunPackage.Clear();
		}
		else
		{
			_GunPackage = LitJson.JsonMapper.ToObject<List<GunModel>>(data);
		}
	}

	/// <summary>
	/// Saves the gun package list.
	/// </summary>
	/// <param name="gun">Gun.</param>
	public void SaveGunPackageList(GunModel gun)
	{
		// A gun whose ID is already owned is not added, and the passed object is dropped. The save
		// still serializes the package, so any earlier edits to the owned instance returned by
		// GetGunByID are persisted.
		GunModel tmpGun = GetGunByID(gun.ID);

		if(tmpGun == null)
		{
			_GunPackage.Add(gun);
		}

		PlayerPrefs.SetString("GunPackage", LitJson.JsonMapper.ToJson(_GunPackage));
		PlayerPrefs.Save();
	}

	public void AddGunToPackage(int gunID, int slotIndex)
	{
		// Changes only the slot of the first gun with this ID. An unknown ID changes nothing, yet
		// the package is saved either way.
		for(int i = 0; i < _GunPackage.Count; i++)
		{
			GunModel gun = _GunPackage[i];

			if(gun != null && gun.ID == gunID)
			{
				gun.SlotIndex = slotIndex;
				break;
			}
		}

		PlayerPrefs.SetString("GunPackage", LitJson.JsonMapper.ToJson(_GunPackage));
		PlayerPrefs.Save();
	}

	
	/// <summary>
	/// 获取过关列表
	/// </summary>
	/// <returns>The pass wave list.</returns>
	private List<int> GetPassWaveList()
	{
		string data = PlayerPrefs.GetString("PassWaveList", string.Empty);
		
		if(string.IsNullOrEmpty(data))
		{
			return new List<int>();
		}
		else
		{
			return LitJson.JsonMapper.ToObject<List<int>>(data);
		}
	}
	#endregion

	#region 过关管理
	/// <summary>
	/// 是否已经过关
	/// </summary>
	/// <returns><c>true</c> if this instance is pass the specified waveID; otherwise, <c>false</c>.</returns>
	/// <param name="waveID">Wave I.</param>
	public bool PassWave(int waveID)
	{
		// The test is inclusive: with a maximum of 8, waves 1 through 8 count as passed.
		return _PassMaxWaveID >= waveID;
	}

	/// <summary>
	/// 最大过关数量
	/// </summary>
	public int PassMaxWaveID
	{
		get { return _PassMaxWaveID; }
		set
		{
			// Set directly or raised by the LastPassWaveID setter. The new value is not compared
			// with the old one here, so it can also be lowered.
			_PassMaxWaveID = value;

			PlayerPrefs.SetInt("PassMaxWaveID", _PassMaxWaveID);
			PlayerPrefs.Save();
		}
	}

	private void ResetPassMaxWaveID()
	{
		_PassMaxWaveID = 0;

		PlayerPrefs.SetInt("PassMaxWaveID", _PassMaxWaveID);
		PlayerPrefs.Save();
	}
	#endregion

	#region 格子信息
	/// <summary>
	/// 获取格子信息列表
	/// </summary>
	private void GetGridList()
	{
		string data = PlayerPrefs.GetString("GridList", string.Empty);

		if(string.IsNullOrEmpty(data))
		{
			_GridList.Clear();
		}
		else
		{
			_GridList = LitJson.JsonMapper.ToObject<List<GridModel>>(data);
		}
	}

	public List<GridModel> GridList
	{
		get { return _GridList; }
	}



	/// <summary>
	/// 存储格子信息
	/// </summary>
	public void SetGridList(GridCellController[] gridCells)
	{
		// Rebuilds the list from the controllers in array order, copying each cell's number,
		// index, lock type, lock number, obstruction flag and lock time. An empty array saves an
		// empty list.
		_GridList.Clear();

		for(int i = 0; i < gridCells.Length; i++)
		{
			GridCellController cell = gridCells[i];
			GridModel data = new GridModel();
			data.SetData(cell.CellNumber, cell._cellIndex, cell.LockType, cell.LockNumber, cell.IsObstruct, cell.LockTime);
			_GridList.Add(data);
		}

		PlayerPrefs.SetString("GridList", LitJson.JsonMapper.ToJson(_GridList));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 重置格子数据
	/// </summary>
	private void ResetGridList()
	{
		// Writes an empty JSON list instead of deleting the key. The next GetGridList therefore
		// deserializes rather than taking the missing-key branch; both paths end with an empty
		// list.
		_GridList.Clear();

		PlayerPrefs.SetString("GridList", LitJson.JsonMapper.ToJson(_GridList));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 是否装备有指定的炮
	/// </summary>
	/// <returns><c>true</c> if this instance is equip gun the specified gunID; otherwise, <c>false</c>.</returns>
	/// <param name="gunID">Gun I.</param>
	public bool IsEquipGun(int gunID)
	{
		// A gun counts as equipped only when it is owned and its SlotIndex is above 0.
		bool result = false;

		GunModel gun = GetGunByID(gunID);
		if(gun != null && gun.SlotIndex > 0)
		{
			result = true;
		}

		return result;
	}
	#endregion

	#region 升级材料管理
	public List<ItemModel> LevelMaterialList
	{
		get { return _LevelMaterialList; }
	}

	/// <summary>
	/// 获取升级材料列表
	/// </summary>
	private void GetLevelMaterialList()
	{
		string data = PlayerPrefs.GetString("LevelMaterialList", string.Empty);
		
		if(string.IsNullOrEmpty(data))
		{
			_LevelMaterialList.Clear();
		}
		else
		{
			_LevelMaterialList = LitJson.JsonMapper.ToObject<List<ItemModel>>(data);
		}
	}

	/// <summary>
	/// 添加升级材料
	/// </summary>
	/// <param name="itemID">Item I.</param>
	/// <param name="count">Count.</param>
	public void AddLevelMaterialList(int itemID, int count)
	{
		// count is a signed change, and a stack that reaches 0 or below is clamped to 0 and
		// removed. Example: holding 3 of item 7, a change of -5 gives -2, which is clamped to 0,
		// and the stack is removed. An unknown ID with a change of 0 or less adds nothing, but the
		// list is still saved.
		bool update = false;

		ItemModel removeItem = null;

		for(int i = 0; i < _LevelMaterialList.Count; i++)
		{
			ItemModel item = _LevelMaterialList[i];

			if(item.m_ItemID == itemID)
			{
				item.m_ItemCount += count;

				if(item.m_ItemCount <= 0)
				{
					item.m_ItemCount = 0;

					removeItem = item;
				}
				update = true;
				break;
			}
		}

		// A new stack is created only for an unknown ID with a positive count. The else branch
		// handles removal of a stack that was emptied above.
		if(!update && count > 0)
		{
			ItemModel item = new ItemModel();
			item.m_ItemID = itemID;
			item.m_ItemCount = count;
			_LevelMaterialList.Add(item);	
		}
		else if(removeItem != null)
		{
			_LevelMaterialList.Remove(removeItem);
		}

		PlayerPrefs.SetString("LevelMaterialList", LitJson.JsonMapper.ToJson(_LevelMaterialList));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 得到升级材料数量
	/// </summary>
	/// <returns>The level material count.</returns>
	/// <param name="itemID">Item I.</param>
	public int GetLevelMaterialCount(int itemID)
	{
		// A missing item reports 0, the same as a removed stack.
		int count = 0;

		for(int i = 0; i < _LevelMaterialList.Count; i++)
		{
			ItemModel item = _LevelMaterialList[i];

			if(item.m_ItemID == itemID)
			{
				count = item.m_ItemCount;
				break;
			}
		}

		return count;
	}

	/// <summary>
	/// 消费炮升级药剂
	/// </summary>
	/// <param name="itemID">Item I.</param>
	/// <param name="count">Count.</param>
	public void CostLevelMaterial(int itemID, int count)
	{
		// Negates count, so AddLevelMaterialList subtracts and removes any stack that empties.
		AddLevelMaterialList(itemID, -count);
	}
	#endregion

	#region 任务管理
	private void GetDailyTaskList()
	{
		string data = PlayerPrefs.GetString("DailyTaskList", string.Empty);
		
		if(string.IsNullOrEmpty(data))
		{
			_DailyTaskList.Clear();
		}
		else
		{
			_DailyTaskList = LitJson.JsonMapper.ToObject<List<DailyTaskModel>>(data);
		}
	}

	private void ResetDailyTaskList()
	{
		// Daily task entries only record claims, so after clearing, IsObtainedDailyTask returns
		// false for every task.
		_DailyTaskList.Clear();

		PlayerPrefs.SetString("DailyTaskList", LitJson.JsonMapper.ToJson(_DailyTaskList));
		PlayerPrefs.Save();
	}

	public void AddDailyTaskList(int taskID)
	{
		// Appends without checking for an existing entry with the same ID. m_IsObtain keeps the
		// DailyTaskModel default.
		DailyTaskModel taskData = new DailyTaskModel();
		taskData.m_TaskID = taskID;
		_DailyTaskList.Add(taskData);

		PlayerPrefs.SetString("DailyTaskList", LitJson.JsonMapper.ToJson(_DailyTaskList));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 领取任务成功					
	/// </summary>
	/// <param name="taskID">Task I.</param>
	public void ObtainDailyTaskAward(int taskID)
	{
		// Marks only the first entry with this ID. If there is none, nothing is marked, but the
		// list is still saved.
		for(int i = 0; i < _DailyTaskList.Count; i++)
		{
			DailyTaskModel data = _DailyTaskList[i];
			if(data.m_TaskID == taskID)
			{
				data.m_IsObtain = true;
				break;
			}
		}

		PlayerPrefs.SetString("DailyTaskList", LitJson.JsonMapper.ToJson(_DailyTaskList));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 检查任务是否已经领取
	/// </summary>
	/// <returns><c>true</c> if this instance is obtained daily task the specified taskID; otherwise, <c>false</c>.</returns>
	/// <param name="taskID">Task I.</param>
	public bool IsObtainedDailyTask(int taskID)
	{
		// True if any entry with this ID has been claimed; an unrecorded task returns false.
		for(int i = 0; i < _DailyTaskList.Count; i++)
		{
			DailyTaskModel data = _DailyTaskList[i];
			if(data.m_TaskID == taskID && data.m_IsObtain)
			{
				return true;
			}
		}

		return false;
	}


	public List<DailyTaskModel> DailyTaskList
	{
		get { return _DailyTaskList; }
	}
	#endregion

	#region 训练石材料管理
	public List<ItemModel> TrainStoneList
	{
		get { return _TrainStoneList; }
	}

	private void GetTrainStoneList()
	{
		string data = PlayerPrefs.GetString("TrainStoneList", string.Empty);

		if(string.IsNullOrEmpty(data))
		{
			_TrainStoneList.Clear();
		}
		else
		{
			_TrainStoneList = LitJson.JsonMapper.ToObject<List<ItemModel>>(data);
		}
	}

	public void AddTrainStoneList(int itemID, int count)
	{
		bool update = false;

		// The refresh event fires before the stack is updated, and only for positive counts;
		// removals raise no event.
		if(count > 0)
		{
			DelegetManager.DoRefreshTrainNew(true);
		}

		ItemModel removeItem = null;

		// Same rules as AddLevelMaterialList for the signed change: clamp to 0, remove emptied
		// stacks, and create a stack only for an unknown ID with a positive count.
		for(int i = 0; i < _TrainStoneList.Count; i++)
		{
			ItemModel item = _TrainStoneList[i];
			
			if(item.m_ItemID == itemID)
			{
				item.m_ItemCount += count;

				if(item.m_ItemCount <= 0)
				{
					item.m_ItemCount = 0;

					removeItem = item;
				}

				update = true;
				break;
			}
		}
		
		if(!update && count > 0)
		{
			ItemModel item = new ItemModel();
			item.m_ItemID = itemID;
			item.m_ItemCount = count;
			_TrainStoneList.Add(item);	
		}
		else if(removeItem != null)
		{
			_TrainStoneList.Remove(removeItem);
		}

		PlayerPrefs.SetString("TrainStoneList", LitJson.JsonMapper.ToJson(_TrainStoneList));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 获取训练石数量
	/// </summary>
	/// <returns>The train stone count.</returns>
	/// <param name="itemID">Item I.</param>
	public int GetTrainStoneCount(int itemID)
	{
		// A missing stone reports 0.
		int count = 0;

		for(int i = 0; i < _TrainStoneList.Count; i++)
		{
			ItemModel item = _TrainStoneList[i];
			
			if(item.m_ItemID == itemID)
			{
				count = item.m_ItemCount;
				break;
			}
		}

		return count;
	}
	#endregion

	#region 对局引导信息

	/// <summary>
	/// 获取局部信息
	/// </summary>
	private void GetGuideList()
	{
		string data = PlayerPrefs.GetString("GuideList", string.Empty);
		
		if(string.IsNullOrEmpty(data))
		{
			_GuideList.Clear();
		}
		else
		{
			_GuideList = LitJson.JsonMapper.ToObject<List<int>>(data);
		}
	}

	/// <summary>
	/// 添加一个引导完成记录
	/// </summary>
	/// <param name="guideId">Guide identifier.</param>
	public void SaveGuide(int guideId)
	{
		// Duplicate IDs are skipped, and only a new ID triggers a save.
		if (!_GuideList.Contains(guideId)) 
		{
			_GuideList.Add(guideId);

			PlayerPrefs.SetString("GuideList", LitJson.JsonMapper.ToJson(_GuideList));
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 完成引导
	/// </summary>
	private void CompleteGuide()
	{
		// Adds each guide ID from the GuideDB rows in table order, skips IDs already present, then
		// saves once.
		int allGuideCount = DataManager.GuideDB.GetDataCount();

		for(int i = 0; i < allGuideCount; i++)
		{
			int id = DataManager.GuideDB.GetDataByNameByRow<int>(i, "ID");

			if(!_GuideList.Contains(id))
			{
				_GuideList.Add(id);
			}
		}

		PlayerPrefs.SetString("GuideList", LitJson.JsonMapper.ToJson(_GuideList));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 检查某个引导是否完成
	/// </summary>
	/// <returns><c>true</c> if this instance is pass guide identifier the specified guideID; otherwise, <c>false</c>.</returns>
	/// <param name="guideID">Guide identifier.</param>
	public bool IsPassGuideID(int guideID)
	{
		bool pass = false;

		if(_GuideList.Contains(guideID))
		{
			pass = true;
		}

		return pass;
	}

	/// <summary>
	/// 获得下一个引导Id
	/// </summary>
	/// <returns>The last guide identifier.</returns>
	public int GetLastGuideID()
	{
		// Uses the most recently appended entry, so list order matters. GuideDB supplies that
		// guide's NextGuideID; with nothing recorded the result is 0.
		int guideID = 0;

		if(_GuideList.Count > 0)
		{
			int lastID = _GuideList[_GuideList.Count - 1];
			guideID = DataManager.GuideDB.GetDataByNameByID<int>(lastID, "NextGuideID");
		}

		return guideID;
	}

	/// <summary>
	/// 检查是否完成当前全部引导
	/// </summary>
	/// <returns><c>true</c> if this instance is finish guide identifier; otherwise, <c>false</c>.</returns>
	public bool IsFinishGuide()
	{
		bool finish = false;

		// Compares counts, not IDs. Finished means the list holds as many entries as GuideDB has
		// rows.
		if(_GuideList.Count == DataManager.GuideDB.GetDataCount())
		{
			finish = true;
		}

		return finish;
	}

	#endregion

	/// <summary>
	/// 升级材料消费
	/// </summary>
	/// <param name="itemID">Item I.</param>
	/// <param name="count">Count.</param>
	public void CostTrainStone(int itemID, int count)
	{
		AddTrainStoneList(itemID, -count);
	}

	/// <summary>
	/// 物品统一消费接口
	/// </summary>
	/// <param name="itemID">Item I.</param>
	/// <param name="num">Number.</param>
	public void CostItem(int itemID, int num)
	{
		// Looks up the item type in ItemDB. Types other than the three handled below are ignored.
		ItemTypes type = (ItemTypes)DataManager.ItemDB.GetDataByNameByID<int>(itemID, "ItemType");

		switch (type) 
		{
			case ItemTypes.IT_LevelMaterial:
				CostLevelMaterial(itemID, num);
				break;
			case ItemTypes.IT_TrainStone:
				CostTrainStone(itemID, num);
				break;
			case ItemTypes.IT_Gold:
				// Gold never goes below zero on this path: a cost the player cannot afford empties
				// the balance instead of failing.
				if (HasEnoughGold (num)) 
				{
					CostGold (num);
				} 
				else 
				{
					ZeroGold ();
				}
				break;
		}
	}

	/// <summary>
	/// 玩家物品添加统一接口
	/// </summary>
	/// <param name="itemID">Item I.</param>
	/// <param name="number">Number.</param>
	public void AddItem(int itemID, int number)
	{
		// IDs of 0 or below do nothing. The item type from ItemDB picks the branch, and unhandled
		// types are ignored.
		if(itemID > 0)
		{
			ItemTypes type = (ItemTypes)DataManager.ItemDB.GetDataByNameByID<int>(itemID, "ItemType");

			switch(type)
			{
				// 添加炮
				case ItemTypes.IT_Gun:
				{
					// The new gun takes the next slot from GetSlotPosition, or 0 when no slot is
					// free. Both gun counters are bumped before SaveGunPackageList, which skips
					// IDs already owned. The slot refresh events fire only when the gun is
					// equipped.
					GunModel gun = new GunModel(itemID);
					gun.SlotIndex = GetSlotPosition();

					AddCondition(AchieveCompleteTypes.AT_GunCount);
					AddTodayCondation(AchieveCompleteTypes.AT_GunCount);
					SaveGunPackageList(gun);
					ShopManager.Instance.RemoveGunFromShop(itemID);

					DelegetManager.DoBuyGun();

					if(gun.SlotIndex > 0)
					{
						DelegetManager.DoRefreshGunBySlotIndex(gun.SlotIndex);
						DelegetManager.DoRefreshGunLockUI();
					}

					DelegetManager.DoRefreshGunNew();
					break;
				}

				// 添加金币
				case ItemTypes.IT_Gold:
				{
					AddGold(number);
					break;
				}

				// 添加愤怒信息
				case ItemTypes.IT_Anger:
				{
					// The anger and energy branches ignore number and send fixed amounts, 4000 and
					// 7200, which match the caps in PlayerAnger and SetPlayerEnergy.
					DelegetManager.DoAddAnger(4000);
					break;
				}

				// 添加能量信息
				case ItemTypes.IT_Energy:
				{
					DelegetManager.DoAddEnergy(7200);
					break;
				}
					
				// 升级材料管理
				case ItemTypes.IT_LevelMaterial:
				{
					AddLevelMaterialList(itemID, number);
					break;
				}

				case ItemTypes.IT_TrainStone:
				{
					AddTrainStoneList(itemID, number);
					break;
				}
			}
		}
	}

	/// <summary>
	/// 玩家能量是否为空
	/// </summary>
	/// <returns><c>true</c> if this instance is empty player energy; otherwise, <c>false</c>.</returns>
	public bool EmptyPlayerEnergy()
	{
		bool empty = false;


		return empty;
	}

	/// <summary>
	/// 获取玩家当前能量
	/// </summary>
	/// <returns>The player energy.</returns>
	public int GetPlayerEnergy()
	{
		// An empty end time is replaced in memory only, not saved, and reads as zero energy.
		if(string.IsNullOrEmpty(_EnergyEndTime))
		{
			_EnergyEndTime = System.DateTime.Now.ToString();
		}

		int seconds = 0;

		System.DateTime endTime = System.Convert.ToDateTime(_EnergyEndTime);
		System.TimeSpan ts = endTime.Subtract(System.DateTime.Now);
		// Convert.ToInt32 rounds to the nearest whole second, so 90.6 seconds left reports 91. An
		// end time in the past clamps to 0.
		seconds = System.Convert.ToInt32(ts.TotalSeconds);

		if(seconds < 0)
		{
			seconds = 0;
		}

		return seconds;
	}


	/// <summary>
	/// 设置玩家能量（加减操作）
	/// </summary>
	/// <param name="number">Number.</param>
	public void SetPlayerEnergy(int number)
	{
		// A number of 0 empties the energy by setting the end time to now.
		if(number == 0)
		{
			_EnergyEndTime = System.DateTime.Now.ToString();
		}
		else
		{
			System.DateTime current = System.DateTime.Now;					// 当前时间

			System.DateTime endTime = System.Convert.ToDateTime(_EnergyEndTime);

			System.TimeSpan ts = endTime.Subtract(current);

			int seconds = System.Convert.ToInt32(ts.TotalSeconds);

			// 剩余时间
			if(seconds > 0)
			{
				// 能量上限
				int limit = 7200;

				// 最大能量只有2小时
				if(number > limit)
				{
					number = limit;
				}
			}

			// Otherwise the end time becomes now plus number seconds; the remaining time is not
			// added on. The 7200-second cap applies only while some energy remains. Example: with
			// 100 s left, number 9000 gives now + 7200; with 0 s left, number 9000 gives now +
			// 9000. A negative number yields an end time in the past, which reads back as 0.
			_EnergyEndTime = current.AddSeconds(number).ToString();
		}

		// Both branches persist the new end time.
		PlayerPrefs.SetString("EnergyTime", _EnergyEndTime);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 玩家愤怒
	/// </summary>
	/// <value>The player anger.</value>
	public int PlayerAnger
	{
		get 
		{ 
			return _AngerNumber;
		}

		set 
		{
			// The value is capped at 4000 before saving. Values below zero are stored as given.
			_AngerNumber = value;

			int limit = 4000;

			if(_AngerNumber > limit)
			{
				_AngerNumber = limit;
			}

			PlayerPrefs.SetInt("AngerNumber", _AngerNumber);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 获取空的炮位位置
	/// </summary>
	/// <returns>The slot position.</returns>
	public int GetSlotPosition()
	{
		// Returns one past the highest occupied slot, not the first gap. Example: slots 1, 2 and 4
		// give 5, and an empty package gives 1. When the highest slot is 5 or more the result is
		// 0, which places the gun unequipped.
		int index = 0;

		for(int count = _GunPackage.Count, i = 0; i < count; i++)
		{
			GunModel gun = _GunPackage[i];
			if(gun.SlotIndex > index)
			{
				index = gun.SlotIndex;
			}
		}

		if(index >= 5)
			return 0;

		return index + 1;
	}

	/// <summary>
	/// 每日数据重置
	/// </summary>
	public void RestartPlayerData()
	{
		// Wipes progress: the daily buff count, the current and maximum wave, the last boss, the
		// lifetime and daily counters, the board cells and the daily tasks, then marks every guide
		// complete. Gold, diamonds, guns and item stacks are left untouched. The market timer is
		// refreshed only when MarketManager reports the market open.
		ResetDayBuffCount();
		ResetLastPassWaveID();
		ResetKillBossID();
		ResetPassMaxWaveID();
		ResetConditionList();
		ResetTodayCondition();
		ResetGridList();
		ResetDailyTaskList();
		CompleteGuide();

		if(Singleton<MarketManager>.Instance.m_IsOpen)
		{
			Singleton<MarketManager>.Instance.RefreshTime();
		}
	}

	/// <summary>
	/// 判断0点是否到来
	/// </summary>
	public void CheckTodayTime()
	{
		// Compares day-of-year numbers. A stored 0 means a first run: nothing is reset and today's
		// number is recorded. Example: stored 120 and today 121 resets the daily buff count, the
		// daily counters and the daily tasks, while lifetime counters and wave progress stay. Both
		// branches store today's number.
		int time = PlayerPrefs.GetInt("TodayDayTime", 0);
		int currentTime = System.DateTime.Now.DayOfYear;

		if(time > 0 && currentTime != time)
		{
			ResetDayBuffCount();
			ResetTodayCondition();
			ResetDailyTaskList();

			PlayerPrefs.SetInt("TodayDayTime", currentTime);
			PlayerPrefs.Save();
		}
		else
		{
			PlayerPrefs.SetInt("TodayDayTime", currentTime);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// 检查引导是否需要升级
	/// </summary>
	/// <returns><c>true</c> if this instance check guide gun level up; otherwise, <c>false</c>.</returns>
	public bool CheckGuideGunLevelUp()
	{
		// Returns true when more than one gun is owned, when the single gun is above level 1, or
		// when HasEnoughGold(9) is false; otherwise it returns false.
		bool isNext = false;

		if(GunPackage.Count > 1)
		{
			isNext = true;
		}
		else
		{
			GunModel gun = GunPackage[0];

			if(gun.CurLevel > 1)
			{
				isNext = true;
			}
			else
			{
				if(!HasEnoughGold(9))
				{
					isNext = true;
				}
			}
		}

		return isNext;
	}

	/// <summary>
	/// 获得金币抽奖的冷却时间
	/// </summary>
	/// <returns>The gold lottery time.</returns>
	public int GetGoldLotteryTime()
	{
		int seconds = 0;

		// An empty end time means no cooldown and returns 0. Otherwise the result is the remaining
		// seconds, rounded and clamped at 0 as in GetPlayerEnergy.
		if(!string.IsNullOrEmpty(_GoldLotteryTime))
		{
			System.DateTime endTime = System.Convert.ToDateTime(_GoldLotteryTime);
			System.TimeSpan ts = endTime.Subtract(System.DateTime.Now);
			seconds = System.Convert.ToInt32(ts.TotalSeconds);

			if(seconds < 0)
			{
				seconds = 0;
			}
		}

		return seconds;
	}

	/// <summary>
	/// 设置金币抽奖时间
	/// </summary>
	/// <param name="number">Number.</param>
	public void SetGoldLotteryTime(int number)
	{
		// Starts a cooldown of number seconds from now, replacing any cooldown already running.
		System.DateTime current = System.DateTime.Now;					// 当前时间
		_GoldLotteryTime = current.AddSeconds(number).ToString();

		PlayerPrefs.SetString("GoldLotteryTime", _GoldLotteryTime);
		PlayerPrefs.Save();
	}
}
