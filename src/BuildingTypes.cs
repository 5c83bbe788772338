/// <summary>
/// Building.BuildingType: only BT_Trap acts, BT_Normal stands still.
/// </summary>
public enum BuildingTypes
{
	BT_Normal = 0,
	BT_Trap = 1,
}
