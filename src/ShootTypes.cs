/// <summary>
/// GunPipe.ShootType.
/// </summary>
public enum ShootTypes
{
	/// <summary>
	/// The values are explicit. Casting an int outside 0 to 9 gives an unnamed value.
	/// </summary>
	ST_Normal = 0,
	ST_Diffuse = 1,
	ST_HiddenAttackAll = 2,
	ST_HiddenAttackOne = 3,
	ST_StoneCurve = 4,
	ST_SpearCurve = 5,
	ST_AxeCurve = 6,
	ST_LightningChain = 7,
	ST_Trap = 8,
	ST_Missile = 9,
}
