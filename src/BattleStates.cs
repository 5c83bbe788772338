/// <summary>
/// Battle flow state.
/// </summary>
public enum BattleStates
{
	BS_Monster_Walk = 0,
	BS_Monster_End = 1,
	BS_End = 2,
}
