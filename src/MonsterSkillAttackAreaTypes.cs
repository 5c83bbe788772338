/// <summary>
/// MonsterSkill.AttackAreaType.
/// </summary>
public enum MonsterSkillAttackAreaTypes
{
	MSAAT_All = 0,
	MSAAT_Self = 1,
	MSAAT_Other = 2,
}
