/// <summary>
/// The three monster lanes.
/// </summary>
public enum MonsterPathTypes
{
	MPT_UpPath = 0,
	MPT_MiddlePath = 1,
	MPT_DownPath = 2,
}
