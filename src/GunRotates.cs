/// <summary>
/// GunPipe.GunRotation: GR_Rotate turns toward the target, GR_None stays fixed.
/// </summary>
public enum GunRotates
{
	GR_None = 0,
	GR_Rotate = 1,
}
