/// <summary>
/// What a shake moves.
/// </summary>
public enum ShakeTypes
{
	ST_ShakeUI = 0,
	ST_ShakeGrass = 1,
}
