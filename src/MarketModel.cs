/// <summary>
/// One market slot: an award item and count, up to two cost items with counts, and whether the
/// award was claimed. SetAwardData also clears the claimed flag, so each reroll reopens the slot; a
/// cost pair of 0, 0 is written when the second cost is unused.
/// </summary>
public class MarketModel
{
    public int m_Index;
    public int m_ItemID1;
    public int m_ItemCount1;
    public int m_ItemID2;
    public int m_ItemCount2;
    public int m_AwardItemID;
    public int m_AwardItemCount;
    public bool m_IsObtainAward;

    /// <summary>
    /// 刷新数据
    /// </summary>
    /// <param name="index"></param>
    /// <param name="itemID">奖励物品</param>
    /// <param name="count">奖励数量</param>
    public void SetAwardData(int index, int itemID, int count) 
    {
        this.m_Index = index;
        this.m_AwardItemID = itemID;
        this.m_AwardItemCount = count;
        this.m_IsObtainAward = false;
    }

    public void SetItemData1(int itemID, int count) 
    {
        this.m_ItemID1 = itemID;
        this.m_ItemCount1 = count;
    }

    public void SetItemData2(int itemID, int count) 
    {
        this.m_ItemID2 = itemID;
        this.m_ItemCount2 = count;
    }
}
