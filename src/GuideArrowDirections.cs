/// <summary>
/// Guide.IconDirection.
/// </summary>
public enum GuideArrowDirections
{
	GAD_None = 0,
	GAD_Up = 1,
	GAD_Down = 2,
	GAD_Left = 3,
	GAD_Right = 4,
}
