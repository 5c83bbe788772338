/// <summary>
/// Building.ActionDepthType: BADT_Down draws behind the monsters, BADT_Path by its lane.
/// </summary>
public enum BuildingDepthTypes
{
	BADT_Path = 0,
	BADT_Down = 1,
}
