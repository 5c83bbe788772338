/*
 * Builds sorted gun and tool shop lists from DataManager.ShopDB rows and keeps them in this
 * singleton. A list is filled on request by scanning every row, keeping rows flagged IsShow of the
 * right shop type, then sorting with ShopItemCompare. Lookups by gun or item ID scan the table
 * afresh and return the first matching row. RemoveGunFromShop edits only the kept gun list, so
 * before GetGunShopList has filled it there is nothing to remove.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 商店排序比较器
/// </summary>
public class ShopItemCompare : IComparer<ShopItem>
{
    public int Compare(ShopItem a, ShopItem b)
    {
        // Orders by ItemOrder ascending and breaks ties by ItemID, e.g. (order 2, id 5) sorts
        // before (order 2, id 7), and both sort after (order 1, id 9).
        int sortCompare = a.ItemOrder.CompareTo(b.ItemOrder);
        if (sortCompare == 0)
        {
            return a.ItemID.CompareTo(b.ItemID);
        }
        return sortCompare;
    }
}

/// <summary>
/// 游戏商店管理类
/// </summary>
public class ShopManager : Singleton<ShopManager>
{
    /// <summary>
    /// Both lists are reused between calls: a list with any items is returned as the same object,
    /// while an empty list is rebuilt on the next call.
    /// </summary>
    private List<ShopItem> m_GunShopList = new List<ShopItem>(); // 炮台商店列表
    private List<ShopItem> m_ToolsShopList = new List<ShopItem>(); // 道具商店列表

    public ShopItem GetShopItemByGunID(int gunID)
    {
        int iShopDataCount = DataManager.ShopDB.GetDataCount();
        for (int i = 0; i < iShopDataCount; i++)
        {
            // 检索整个商店道具        
            int shopID = DataManager.ShopDB.GetDataByNameByRow<int>(i, "ID");
            ShopTypes eType = (ShopTypes)DataManager.ShopDB.GetDataByNameByID<int>(shopID, "ShopType");
            int itemID = DataManager.ShopDB.GetDataByNameByID<int>(shopID, "ItemID");

            // Only gun-shop rows match, and the first such row with this item ID wins; null is
            // returned when none does.
            if (eType == ShopTypes.ST_GunShop && gunID == itemID)
            {
                return new ShopItem(shopID);
            }
        }
        return null;
    }

    public void RemoveGunFromShop(int gunID)
    {
        for (int i = 0; i < m_GunShopList.Count; i++)
        {
            ShopItem shopItem = m_GunShopList[i];
            // Only the first entry with this item ID is removed, because the loop stops right
            // after Remove and never steps onto the shifted indexes.
            if (shopItem.ItemID == gunID)
            {
                m_GunShopList.Remove(shopItem);
                break;
            }
        }
    }

    // 获取炮台商店列表
    public List<ShopItem> GetGunShopList()
    {
        // 如果列表已经初始化了，直接返回
        if (m_GunShopList.Count > 0) return m_GunShopList;

        // 获取我拥有的炮台列表
        List<int> gunSortIDList = Singleton<PlayerManager>.Instance.GetGunPackageSortIDList();

        int iShopDataCount = DataManager.ShopDB.GetDataCount();
        for (int i = 0; i < iShopDataCount; i++)
        {
            // 检索整个商店道具        
            int shopID = DataManager.ShopDB.GetDataByNameByRow<int>(i, "ID");
            ShopTypes eType = (ShopTypes)DataManager.ShopDB.GetDataByNameByID<int>(shopID, "ShopType");
            int itemID = DataManager.ShopDB.GetDataByNameByID<int>(shopID, "ItemID");
            int itemSortID = itemID + 1000;
            bool isShow = DataManager.ShopDB.GetDataByNameByID<int>(shopID, "IsShow") == 1;

            // A gun is left out when the player's package list holds either its item ID or that ID
            // plus 1000, e.g. item 6 is left out by 6 or by 1006.
            if (isShow && eType == ShopTypes.ST_GunShop && (!gunSortIDList.Contains(itemID) && !gunSortIDList.Contains(itemSortID)))
            {
                ShopItem shopItem = new ShopItem(shopID);
                m_GunShopList.Add(shopItem);
            }
        }

        ShopItemCompare sortfunc = new ShopItemCompare();
        m_GunShopList.Sort(sortfunc.Compare);

        return m_GunShopList;
    }

    // 获取工具商店列表
    public List<ShopItem> GetToolsShopList()
    {
        // 如果列表已经初始化了，直接返回
        if (m_ToolsShopList.Count > 0) return m_ToolsShopList;

        int iShopDataCount = DataManager.ShopDB.GetDataCount();
        for (int i = 0; i < iShopDataCount; i++)
        {
            // 检索整个商店道具        
            int shopID = DataManager.ShopDB.GetDataByNameByRow<int>(i, "ID");
            ShopTypes eType = (ShopTypes)DataManager.ShopDB.GetDataByNameByID<int>(shopID, "ShopType");
            bool isShow = DataManager.ShopDB.GetDataByNameByID<int>(shopID, "IsShow") == 1;

            if (isShow && eType == ShopTypes.ST_ToolsShop)
            {
                ShopItem shopItem = new ShopItem(shopID);
                m_ToolsShopList.Add(shopItem);
            }
        }

        ShopItemCompare sortfunc = new ShopItemCompare();
        m_ToolsShopList.Sort(sortfunc.Compare);

        return m_ToolsShopList;
    }

    // 获取商品价格
    public int GetShopItemPriceByID(int id)
    {
        int iShopDataCount = DataManager.ShopDB.GetDataCount();
        for (int i = 0; i < iShopDataCount; i++)
        {
            // 检索整个商店道具        
            int shopID = DataManager.ShopDB.GetDataByNameByRow<int>(i, "ID");
            int itemID = DataManager.ShopDB.GetDataByNameByID<int>(shopID, "ItemID");
            // Matches on ItemID alone, whatever the shop type, so the first row holding this ID
            // supplies the price; 0 means no row matched.
            if (itemID == id)
            {
                return DataManager.ShopDB.GetDataByNameByID<int>(shopID, "BuyPrice");
            }
        }
        return 0;
    }

    /// <summary>
    /// 获取商城推荐的炮位
    /// </summary>
    public int GetRecommendGunID()
    {
        // Returned unchanged when the gun list is still empty after rebuilding.
        int recommendGunId = 10006;

        GetGunShopList();
        int iRecommendItemCount = m_GunShopList.Count;
        if (iRecommendItemCount > 0)
        {
            // Range with int arguments excludes the upper bound, so the index runs from 0 to count
            // minus one.
            int index = UnityEngine.Random.Range(0, iRecommendItemCount);
            recommendGunId = m_GunShopList[index].ItemID;
        }

        return recommendGunId;
    }
}
