/// <summary>
/// Building.AttackAreaType.
/// </summary>
public enum BuildingAttackCheckTypes
{
	BACT_Circle = 0,
	BACT_Rectangle = 1,
}
