/// <summary>
/// Guide.TrigerCondition.
/// </summary>
public enum GuideTrigerTypes
{
	/// <summary>
	/// The values are explicit. Casting an int outside 0 to 9 gives an unnamed value.
	/// </summary>
	GTT_None = 0,
	GTT_MapScene = 1,
	GTT_BattleScene = 2,
	GTT_WaveID = 3,
	GTT_GunLevel = 4,
	GTT_SixGun = 5,
	GTT_UnlockSkill = 6,
	GTT_EnterBattle = 7,
	GTT_DoubleClick = 8,
	GTT_GunLevelUp = 9,
}
