/// <summary>
/// DevilDrop.AwardType.
/// </summary>
public enum DevilAwardTypes
{
	DAT_Gold = 0,
	DAT_Skill = 1,
	DAT_Diamond = 2,
}
