/// <summary>
/// Wave.WaveType: WT_Normal for an ordinary wave.
/// </summary>
public enum WaveTypes
{
	WT_Normal = 0,
	WT_Boss = 1,
	WT_End = 2,
}
