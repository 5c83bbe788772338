using System.Collections.Generic;

/// <summary>
/// 成就管理: answers achievement questions from the Achievement table (CompleteType,
/// CompleteNumber, Param1) and PlayerManager's counters (ConditionList).
/// AT_PassWave is counted per stage: 1 once the wave in the row's Param1 is passed, else 0.
/// Every other type reads the player's cumulative counter of that type.
/// </summary>
public class AchievementManager : Singleton<AchievementManager>
{
	public AchievementManager()
	{
	}

	/// <summary>
	/// True when the achievement's counter has reached its CompleteNumber.
	/// </summary>
	public bool CheckConditionComplete(int id)
	{
		if (!DataManager.AchievementDB.HasIndexID(id))
		{
			return false;
		}
		int completeNumber = DataManager.AchievementDB.GetDataByNameByID<int>(id, "CompleteNumber");
		return GetConditionCompleteCount(id) >= completeNumber;
	}

	/// <summary>
	/// Current progress of the achievement (not capped at CompleteNumber).
	/// </summary>
	public int GetConditionCompleteCount(int id)
	{
		if (!DataManager.AchievementDB.HasIndexID(id))
		{
			return 0;
		}
		AchieveCompleteTypes type = (AchieveCompleteTypes)DataManager.AchievementDB.GetDataByNameByID<int>(id, "CompleteType");
		if (type == AchieveCompleteTypes.AT_PassWave)
		{
			int waveID = DataManager.AchievementDB.GetDataByNameByID<int>(id, "Param1");
			if (waveID > 0 && Singleton<PlayerManager>.Instance.PassWave(waveID))
			{
				return 1;
			}
			return 0;
		}
		return GetConditionCount(type);
	}

	/// <summary>
	/// Called after a counter of this type went up to count: returns the id of the achievement of
	/// that type whose CompleteNumber is exactly count (just reached), if it was neither claimed nor
	/// announced before, and records it as announced. Otherwise 0.
	/// </summary>
	public int GetWillDoneAchievement(AchieveCompleteTypes type, int count)
	{
		PlayerManager player = Singleton<PlayerManager>.Instance;
		int rows = DataManager.AchievementDB.GetDataCount();
		for (int i = 0; i < rows; i++)
		{
			int rowType = DataManager.AchievementDB.GetDataByNameByRow<int>(i, "CompleteType");
			if (rowType != (int)type)
			{
				continue;
			}
			int completeNumber = DataManager.AchievementDB.GetDataByNameByRow<int>(i, "CompleteNumber");
			if (completeNumber != count)
			{
				continue;
			}
			int id = DataManager.AchievementDB.GetDataByNameByRow<int>(i, "ID");
			if (id <= 0 || player.CheckAchieveDone(id) || player.CheckAchieveTips(id))
			{
				continue;
			}
			player.AddAchieveTipsList(id);
			return id;
		}
		return 0;
	}

	private int GetConditionCount(AchieveCompleteTypes type)
	{
		List<AchievementCompleteCondition> list = Singleton<PlayerManager>.Instance.ConditionList;
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] != null && list[i].type == type)
				{
					return list[i].count;
				}
			}
		}
		return 0;
	}
}
