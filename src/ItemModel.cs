/// <summary>
/// Pairs an item ID with how many of that item there are.
/// </summary>
public class ItemModel
{
    public int m_ItemID;
    public int m_ItemCount;
}
