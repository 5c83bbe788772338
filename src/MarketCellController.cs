/*
 * Shows one market row: two required items, a reward item and a claim button. SetData reads row
 * _Index of MarketManager.m_MarketList; MarketController passes 1 up to its cell count. The button
 * is enabled only when the row is unclaimed and both items are held in enough quantity. A claim
 * marks the row in MarketManager, adds the reward, spends both items and raises events so other
 * cells, item counts and the extra-award button refresh. ObtainFullItem lets the player pay
 * diamonds and claim in one step.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Text;

public class MarketCellController : MonoBehaviour
{
    public ButtonController m_ObtainBtn;
    public Text m_BtnContent;
    public ItemController m_Item1;
    public ItemController m_Item2;
    public ItemController m_ItemAward;

    /// <summary>
    /// Row index into MarketManager.m_MarketList, kept for claims and refreshes.
    /// </summary>
    private int _Index;
    private bool _CanObtain;

    void Awake()
    {
        Singleton<DelegetManager>.Instance.RefreshMarkectCell += RefreshMarket;
    }

    void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.RefreshMarkectCell -= RefreshMarket;
    }

    public void SetData(int index)
    {
        _Index = index;

        // The disabled state with doc text 78 is the default; the branches below only override it.
        m_ObtainBtn.BtnDisable();
        m_ObtainBtn.Content(DataManager.GetDocText(78));

        // Index 0 skips all item and button setup.
        if (_Index > 0)
        {
            var model = Singleton<MarketManager>.Instance.m_MarketList[_Index];
            m_ItemAward.SetData(model.m_AwardItemID, model.m_AwardItemCount, ItemCountDisplayTypes.ICDT_Number, true);
            m_Item1.SetData(model.m_ItemID1, model.m_ItemCount1, ItemCountDisplayTypes.ICDT_StockAndNumber, true);
            m_Item2.SetData(model.m_ItemID2, model.m_ItemCount2, ItemCountDisplayTypes.ICDT_StockAndNumber, true);

            if (!model.m_IsObtainAward)
            {
                // Both ItemControllers must report enough stock; one short item keeps the button
                // disabled.
                if (m_Item1.HasEnoughCount() && m_Item2.HasEnoughCount())
                {
                    m_ObtainBtn.BtnEnable();
                    m_ObtainBtn.Content(DataManager.GetDocText(104));
                }
            }
            else
            {
                m_ObtainBtn.Content(DataManager.GetDocText(105));
            }
        }

        // _CanObtain is set only here or by the diamond purchase, and cleared by a claim: a row
        // is obtainable while it is unclaimed and both items are held.
        _CanObtain = m_Item1.HasEnoughCount() && m_Item2.HasEnoughCount() && !Singleton<MarketManager>.Instance.m_MarketList[_Index].m_IsObtainAward;
    }

    public void ObtainAward()
    {
        if (_CanObtain)
        {
            // MarketManager is updated and _CanObtain cleared before any items move, so a second
            // tap finds the flag false.
            Singleton<MarketManager>.Instance.ObtainMarketAward(_Index);
            _CanObtain = false;

            m_ObtainBtn.BtnDisable();
            m_ObtainBtn.Content(DataManager.GetDocText(105));

            var model = Singleton<MarketManager>.Instance.m_MarketList[_Index];
            // The reward is added first, then both required item counts are spent.
            Singleton<PlayerManager>.Instance.AddItem(model.m_AwardItemID, model.m_AwardItemCount);
            Singleton<PlayerManager>.Instance.CostItem(model.m_ItemID1, model.m_ItemCount1);
            Singleton<PlayerManager>.Instance.CostItem(model.m_ItemID2, model.m_ItemCount2);

            // Lets MarketController re-check the extra award and updates the displayed counts of
            // both spent items.
            DelegetManager.DoCheckExtraAward();
            DelegetManager.DoRefreshItemCount(model.m_ItemID1);
            DelegetManager.DoRefreshItemCount(model.m_ItemID2);

            ItemTips(model.m_AwardItemID, model.m_AwardItemCount, m_ObtainBtn.transform);
            // Raised with this cell's own index. RefreshMarket makes every other cell re-run
            // SetData, since their stock may have changed, while this cell keeps the claimed state
            // set above.
            DelegetManager.DoRefreshMarkectCell(_Index);
        }
    }

    /// <summary>
    /// Sums each item's NeedDiamondByItem into one cost, e.g. 30 + 0 = 30 diamonds, and fills doc
    /// text 79 with that total. Without enough diamonds, doc text 80 is appended, the right button
    /// label changes, and confirming opens the cash UI instead of buying.
    /// </summary>
    public void ObtainFullItem()
    {
        int diamond = 0;
        diamond += m_Item1.NeedDiamondByItem();
        diamond += m_Item2.NeedDiamondByItem();
        bool enoughDiamond = true;
        string right = string.Empty;
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat(DataManager.GetDocText(79), diamond);

        if (Singleton<PlayerManager>.Instance.HasEnoughDiamond(diamond))
        {
            right = DataManager.GetDocText(7);
        }
        else
        {
            sb.Append("\n").Append(DataManager.GetDocText(80));
            right = DataManager.GetDocText(4);
            enoughDiamond = false;
        }

        // The left callback is null, so the left button only closes the box.
        MessageBox.Show(sb.ToString(), DataManager.GetDocText(15), right, null, delegate()
        {
            if (enoughDiamond)
            {
                Singleton<PlayerManager>.Instance.CostDiamond(diamond);
                // Setting the flag lets ObtainAward run even though SetData found an item short.
                _CanObtain = true;
                ObtainAward();
            }
            else
            {
                DelegetManager.DoOpenCashUI();
            }
        });
    }

    private void ItemTips(int itemID, int itemNum, Transform parent)
    {
        // The item name comes from ItemDB and fills doc text 135 with the count.
        string itemName = DataManager.ItemDB.GetDataByNameByID<string>(itemID, "ItemName");
        string message = string.Format(DataManager.GetDocText(135), itemName, itemNum);
        TextTips.Show(parent, message, 1.5f);
    }

    private void RefreshMarket(int index)
    {
        // Every cell except the one matching the raised index reloads its own row.
        if (index != _Index)
        {
           SetData(_Index);
        }
    }
}
