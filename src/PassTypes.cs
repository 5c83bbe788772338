/// <summary>
/// Wave.PassCondition.
/// </summary>
public enum PassTypes
{
	PT_KillAll = 0,
	PT_LimitTime = 1,
	PT_Building = 2,
}
