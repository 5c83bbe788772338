/// <summary>
/// Building.DestroyType.
/// </summary>
public enum BuildingDestroyTypes
{
	BDT_Time = 0,
	BDT_Pass = 1,
}
