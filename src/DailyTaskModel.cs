/// <summary>
/// 每日任务: one drawn task of today and whether its award was taken. Saved with LitJson in
/// PlayerPrefs "DailyTaskList".
/// </summary>
public class DailyTaskModel
{
	public int m_TaskID;
	public bool m_IsObtain;

	public DailyTaskModel()
	{
	}
}
