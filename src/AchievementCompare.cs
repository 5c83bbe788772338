/// <summary>
/// Orders the achievement list: stages whose condition is met and award not yet taken first,
/// then unfinished ones, then taken ones; within each group by SortNumber, then by id.
/// </summary>
public class AchievementCompare
{
	public int Compare(AchievementModle a, AchievementModle b)
	{
		int result = Group(a).CompareTo(Group(b));
		if (result == 0)
		{
			result = a.sort.CompareTo(b.sort);
		}
		if (result == 0)
		{
			result = a.id.CompareTo(b.id);
		}
		return result;
	}

	private int Group(AchievementModle model)
	{
		if (model.isObtain)
		{
			return 2;
		}
		if (Singleton<AchievementManager>.Instance.CheckConditionComplete(model.id))
		{
			return 0;
		}
		return 1;
	}
}
