/// <summary>
/// Shop.BuyType.
/// </summary>
public enum BuyTypes
{
	BT_Gold = 0,
	BT_Diamond = 1,
}
