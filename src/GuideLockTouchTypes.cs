/// <summary>
/// Which touch a guide step lets through.
/// </summary>
public enum GuideLockTouchTypes
{
	GLTT_None = 0,
	GLTT_Double = 1,
	GLTT_Down = 2,
	GLTT_Left = 3,
}
