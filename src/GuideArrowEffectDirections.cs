/// <summary>
/// Guide.IconEffectDirection.
/// </summary>
public enum GuideArrowEffectDirections
{
	/// <summary>
	/// The values are explicit. Casting an int outside 0 to 4 gives an unnamed value.
	/// </summary>
	GAED_UpDown = 0,
	GAED_LeftRight = 1,
	GAED_Shake = 2,
	GAED_HandUpDown = 3,
	GAED_HandLeftRight = 4,
}
