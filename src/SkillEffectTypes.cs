/// <summary>
/// Skill.EffectType. SET_Self and SET_Me are one value ("this gun") under two names.
/// </summary>
public enum SkillEffectTypes
{
	SET_Self = 0,
	SET_Me = SET_Self,
	SET_All = 1,
	SET_Cannon = 2,
}
