/// <summary>
/// Monster.MonsterType.
/// </summary>
public enum MonsterTypes
{
	MT_Normal = 0,
	MT_Elite = 1,
	MT_Boss = 2,
	MT_Mount = 3,
}
