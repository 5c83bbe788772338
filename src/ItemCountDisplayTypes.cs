/// <summary>
/// How an item cell shows its count.
/// </summary>
public enum ItemCountDisplayTypes
{
	ICDT_None = 0,
	ICDT_Number = 1,
	ICDT_Stock = 2,
	ICDT_StockAndNumber = 3,
}
