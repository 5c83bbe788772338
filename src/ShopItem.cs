/*
 * Holds one shop entry and loads every field from ShopDB using the shop ID passed to the
 * constructor. ShopType and BuyType are cast from stored ints, and LimitNum is true only when the
 * stored value is exactly 1.
 */
using UnityEngine;

public class ShopItem
{
    public ShopTypes ShopType;

    public int ItemID;

    public BuyTypes BuyType;

    public int BuyPrice;

    public int Discount;

    public int ItemOrder;

    public bool LimitNum;

    public int ShopID;

    public ShopItem(int id)
    {
        ShopID = id;
        ShopType = (ShopTypes)DataManager.ShopDB.GetDataByNameByID<int>(id, "ShopType");
        ItemID = DataManager.ShopDB.GetDataByNameByID<int>(id, "ItemID");
        BuyType = (BuyTypes)DataManager.ShopDB.GetDataByNameByID<int>(id, "BuyType");
        BuyPrice = DataManager.ShopDB.GetDataByNameByID<int>(id, "BuyPrice");
        Discount = DataManager.ShopDB.GetDataByNameByID<int>(id, "Discount");
        ItemOrder = DataManager.ShopDB.GetDataByNameByID<int>(id, "ItemOrder");
        LimitNum = DataManager.ShopDB.GetDataByNameByID<int>(id, "LimitNum") == 1;
    }
}
