/// <summary>
/// 成就完成条件: one counter per AchieveCompleteTypes, saved with LitJson in PlayerPrefs
/// ("condtions" / "todayCondtions"), so the fields are public and a parameterless ctor exists.
/// </summary>
public class AchievementCompleteCondition
{
	public AchieveCompleteTypes type;
	public int count;

	public AchievementCompleteCondition()
	{
	}

	public AchievementCompleteCondition(AchieveCompleteTypes type)
	{
		this.type = type;
		this.count = 0;
	}

	public void AddCount()
	{
		count++;
	}

	public void ResetCount()
	{
		count = 0;
	}
}
