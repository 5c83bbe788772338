/// <summary>
/// State of a gun slot in battle.
/// </summary>
public enum CannonStates
{
	CS_None = 0,
	CS_Active = 1,
	CS_Destroy = 2,
}
