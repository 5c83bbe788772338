/// <summary>
/// Item.ItemType.
/// </summary>
public enum ItemTypes
{
	/// <summary>
	/// The values are explicit. Casting an int outside 0 to 5 gives an unnamed value.
	/// </summary>
	IT_Gold = 0,
	IT_Gun = 1,
	IT_LevelMaterial = 2,
	IT_TrainStone = 3,
	IT_Anger = 4,
	IT_Energy = 5,
}
