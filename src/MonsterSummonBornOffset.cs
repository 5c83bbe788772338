/// <summary>
/// Where a summoned monster appears around its summoner (1..8, cast from i+1).
/// </summary>
public enum MonsterSummonBornOffset
{
	MSBO_Up = 1,
	MSBO_Down = 2,
	MSBO_Left = 3,
	MSBO_Right = 4,
	MSBO_DownLeft = 5,
	MSBO_DownRight = 6,
	MSBO_UpLeft = 7,
	MSBO_UpRight = 8,
}
