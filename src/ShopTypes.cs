/// <summary>
/// Shop.ShopType; also the shop tab index (1 = guns).
/// </summary>
public enum ShopTypes
{
	ST_GunShop = 1,
	ST_ToolsShop = 2,
}
