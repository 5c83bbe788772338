/// <summary>
/// MonsterSkill.SkillType.
/// </summary>
public enum MonsterSkillTypes
{
	/// <summary>
	/// The values are explicit. Casting an int outside 0 to 12 gives an unnamed value.
	/// </summary>
	MST_Invincible = 0,
	MST_ClearAttack = 1,
	MST_IceAttack = 2,
	MST_WoodAttack = 3,
	MST_ChangeAttack = 4,
	MST_Treatment = 5,
	MST_Summon = 6,
	MST_DestroyCannon = 7,
	MST_BuildingUpdate = 8,
	MST_Hidden = 9,
	MST_Hurt = 10,
	MST_SpeedUp = 11,
	MST_SpecialGuide = 12,
}
