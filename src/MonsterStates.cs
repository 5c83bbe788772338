/// <summary>
/// Life state of a monster.
/// </summary>
public enum MonsterStates
{
	MS_Live = 0,
	MS_Dead = 1,
	MS_Hide = 2,
	MS_Invincible = 3,
}
