/// <summary>
/// Lock put on a board tile (1..3; 0 = not locked).
/// </summary>
public enum GunUnlockTypes
{
	GULT_IceLock = 1,
	GULT_WoodLock = 2,
	GULT_EvilLock = 3,
}
