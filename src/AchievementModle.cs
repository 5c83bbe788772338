/// <summary>
/// One row of the achievement list: the current stage id of a chain, whether that stage's award
/// was taken, its SortNumber and its progress.
/// </summary>
public class AchievementModle
{
	public int id;
	public bool isObtain;
	public int sort;
	public int curCount;
}
