/*
 * Tests for the market and the gift purchase, built from bare UI objects made with MetaUi instead
 * of a scene. OpenMarket wires three cells to a MarketController and steps once so its Start fills
 * them from MarketManager. Entry 0 of m_MarketList is the extra award, and entries 1 to 3 are the
 * cell trades: cells[i] shows offers[i + 1]. Stock reads the player's count of any item through
 * the bag that matches its type, so claims are checked as before-and-after differences. Each test
 * calls TestGame.Reset first, because the class has no constructor.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The market and the gifts.</summary>
public class MarketTests
{
    static PlayerManager Player => Singleton<PlayerManager>.Instance;
    static MarketManager Market => Singleton<MarketManager>.Instance;

    static ItemController Item(GameObject parent)
    {
        ItemController item = MetaUi.Add<ItemController>(parent);
        // An empty sprite array with an icon, a border and a count label gives the item every
        // field the screen fills.
        item.m_Sp = new Sprite[0];
        item.m_Icon = MetaUi.Image(item.gameObject);
        item.m_Border = MetaUi.Image(item.gameObject);
        item.m_ItemCount = MetaUi.Add<Text>(item.gameObject);
        return item;
    }

    /// <summary>The market screen with its three cells, after its Start.</summary>
    static MarketController OpenMarket()
    {
        // Dialog prefabs are registered because the refresh and fill actions open message boxes.
        HostScenes.RegisterDialogs();
        GameObject root = MetaUi.Root("Market");
        MarketController market = root.AddComponent<MarketController>();
        market.m_CostDiamond = MetaUi.Add<Text>(root);
        market.m_RefreshTime = MetaUi.Add<Text>(root);
        market.m_ExtraAwardBtn = MetaUi.Button(root);
        market.m_ExtraAward = Item(root);
        market.m_Cells = new MarketCellController[3];
        for (int i = 0; i < 3; i++)
        {
            MarketCellController cell = MetaUi.Add<MarketCellController>(root);
            cell.m_ObtainBtn = MetaUi.Button(cell.gameObject);
            cell.m_Item1 = Item(cell.gameObject);
            cell.m_Item2 = Item(cell.gameObject);
            cell.m_ItemAward = Item(cell.gameObject);
            market.m_Cells[i] = cell;
        }
        // Activating the root and stepping once runs the controllers' Start.
        root.SetActive(true);
        EngineHost.Step();
        return market;
    }

    /// <summary>
    /// Gold is stored as a string and parsed. Every type other than gold and level material is
    /// counted as a train stone.
    /// </summary>
    static long Stock(int itemID)
    {
        switch ((ItemTypes)DataManager.ItemDB.GetDataByNameByID<int>(itemID, "ItemType"))
        {
            case ItemTypes.IT_Gold: return long.Parse(Player.Gold);
            case ItemTypes.IT_LevelMaterial: return Player.GetLevelMaterialCount(itemID);
            default: return Player.GetTrainStoneCount(itemID);
        }
    }

    /// <summary>
    /// Stocks the four cost and award items, 9 of each, before the market opens.
    /// </summary>
    static void GiveEveryMaterial(int count)
    {
        Player.AddLevelMaterialList(30001, count);
        Player.AddLevelMaterialList(30002, count);
        Player.AddTrainStoneList(20001, count);
        Player.AddTrainStoneList(20002, count);
    }

    /// <summary>
    /// Counts claims over all four entries, including the extra award.
    /// </summary>
    static int Claimed() => Market.m_MarketList.Count(m => m.m_IsObtainAward);

    [Fact]
    public void MarketOffersThreeTradesWhoseClaimsGrantAndChargeThenTheExtraAward()
    {
        TestGame.Reset();
        GiveEveryMaterial(9);
        MarketController screen = OpenMarket();

        MarketModel[] offers = Market.m_MarketList;
        // One extra-award entry plus three trades. The inline group numbers note which table
        // groups each field is drawn from.
        Assert.Equal(4, offers.Length);
        foreach (MarketModel m in offers.Skip(1))
        {
            Assert.Contains(m.m_AwardItemID, new[] { 30001, 30002, 20001 });   // group 700
            Assert.InRange(m.m_AwardItemCount, 1, 3);                            // group 701
            Assert.Contains(m.m_ItemID1, new[] { 30001, 20001 });               // group 702
            Assert.Contains(m.m_ItemID2, new[] { 0, 20002, 30002 });            // group 704 or none
        }
        Assert.Contains(offers[0].m_AwardItemID, new[] { 40001, 30002, 20002 }); // group 706
        // One hour is 3600 seconds. The lower bound of 3590 allows for host time passing since the
        // refresh.
        Assert.InRange(Market.GetRestSeconds(), 3590, 3600);
        Assert.Equal("20", screen.m_CostDiamond.text);

        for (int i = 0; i < 3; i++)
        {
            MarketCellController cell = screen.m_Cells[i];
            MarketModel m = offers[i + 1];
            // The extra-award button stays disabled until all three trades are claimed.
            Assert.False(MetaUi.Enabled(screen.m_ExtraAwardBtn));
            Assert.Equal(DataManager.GetDocText(104), MetaUi.Label(cell.m_ObtainBtn));
            // Zero ids, meaning no second cost, are dropped. Distinct keeps an item that is both
            // award and cost from being counted twice.
            int[] ids = new[] { m.m_AwardItemID, m.m_ItemID1, m.m_ItemID2 }.Where(id => id > 0).Distinct().ToArray();
            long[] before = ids.Select(Stock).ToArray();
            cell.ObtainAward();
            // The expected change is applied once, so any second payout would fail the check
            // below.
            cell.ObtainAward();   // claimed: the second gives nothing
            for (int k = 0; k < ids.Length; k++)
            {
                int id = ids[k];
                // Net change per item. For example, an award of 30001 × 2 with a first cost of
                // 30001 × 1 gives 2 − 1 = +1.
                long change = (id == m.m_AwardItemID ? m.m_AwardItemCount : 0) - (id == m.m_ItemID1 ? m.m_ItemCount1 : 0) - (id == m.m_ItemID2 ? m.m_ItemCount2 : 0);
                Assert.Equal(before[k] + change, Stock(id));
            }
            Assert.True(m.m_IsObtainAward);
            Assert.Equal(DataManager.GetDocText(105), MetaUi.Label(cell.m_ObtainBtn));
        }

        // A claimed row, refreshed by the later claims, gives nothing again.
        long[] stocks = new[] { 30001, 30002, 20001, 20002 }.Select(id => Stock(id)).ToArray();
        screen.m_Cells[0].ObtainAward();
        Assert.Equal(stocks, new[] { 30001, 30002, 20001, 20002 }.Select(id => Stock(id)).ToArray());

        // All three claimed: the extra award opens, once.
        Assert.True(MetaUi.Enabled(screen.m_ExtraAwardBtn));
        long extraBefore = Stock(offers[0].m_AwardItemID);
        // Pays the extra award's count once.
        screen.ObtainExtraAward();
        Assert.Equal(extraBefore + offers[0].m_AwardItemCount, Stock(offers[0].m_AwardItemID));
        // Rechecks the extra award, which must now disable the button. A second ObtainExtraAward
        // then leaves the stock unchanged.
        DelegetManager.DoCheckExtraAward();
        Assert.False(MetaUi.Enabled(screen.m_ExtraAwardBtn));
        screen.ObtainExtraAward();
        Assert.Equal(extraBefore + offers[0].m_AwardItemCount, Stock(offers[0].m_AwardItemID));
    }

    [Fact]
    public void TheTwoItemRateIsTheChanceOfASecondCost()
    {
        TestGame.Reset();
        GData table = DataManager.MarketDB;
        foreach (int rate in new[] { 10000, 0 })
        {
            // Sets the second-cost rate of row 1 for all three trades. With 10000 every trade has
            // a second item, and with 0 none has.
            for (int i = 1; i <= 3; i++)
                table.GetDataLineByID(1).m_Line[table.GetFieldByName("NeedItemNumRate" + i)] = rate;
            // Rerolls the offers from the edited table.
            Market.RefreshTime();
            Assert.All(Market.m_MarketList.Skip(1), m => Assert.Equal(rate > 0, m.m_ItemID2 > 0));
        }
    }

    [Fact]
    public void OffersAreKeptUntilTheRefreshTimeAndAPaidRefreshRenewsThem()
    {
        TestGame.Reset();
        GiveEveryMaterial(9);
        MarketController screen = OpenMarket();
        screen.m_Cells[0].ObtainAward();
        // A JSON snapshot compares the whole list, claim flags included, by value.
        string offers = LitJson.JsonMapper.ToJson(Market.m_MarketList);

        // Opened again before the refresh time: the same offers, the claim kept.
        Market.Init();
        // Before the refresh time, Init keeps the same offers and the claim.
        Assert.Equal(offers, LitJson.JsonMapper.ToJson(Market.m_MarketList));

        // Past the refresh time: new offers.
        PlayerPrefs.SetString("MarketRefreshTime", DateTime.Now.AddSeconds(-5).ToString("yyyyMMddHHmmss"));
        Market.Init();
        // Offers past the refresh time are new and unclaimed, with a full hour to go.
        Assert.Equal(0, Claimed());
        Assert.InRange(Market.GetRestSeconds(), 3590, 3600);

        // A paid refresh: the dialog's right button pays and renews the claimed offer.
        screen.m_Cells[1].ObtainAward();
        Assert.Equal(1, Claimed());
        // A paid refresh asks first, through the doc-106 text with a price of 20. Only the right
        // button pays and clears every claim.
        screen.RefreshMarketTime();
        MessageBoxController box = UnityEngine.Object.FindObjectOfType<MessageBoxController>();
        Assert.Equal(string.Format(DataManager.GetDocText(106), 20), box.m_Content.text);
        box.m_RightBtn.onClick.Invoke();
        Assert.Equal(0, Claimed());
        Assert.Equal(DataManager.GetDocText(104), MetaUi.Label(screen.m_Cells[1].m_ObtainBtn));
        // Paying diamonds counts once toward the diamond-spending condition.
        Assert.Equal(1, Player.ConditionList.First(c => c.type == AchieveCompleteTypes.AT_CostDiamondCount).count);
    }

    [Fact]
    public void ObtainFullItemPaysDiamondsForWhatIsMissing()
    {
        TestGame.Reset();
        MarketController screen = OpenMarket();
        MarketCellController cell = screen.m_Cells[0];
        MarketModel m = Market.m_MarketList[1];
        // With no cost items held, the cell shows the doc-78 label.
        Assert.Equal(DataManager.GetDocText(78), MetaUi.Label(cell.m_ObtainBtn));

        // Nothing held: every needed item is paid at its shop price.
        ShopManager shop = Singleton<ShopManager>.Instance;
        // The expected price is each cost count times its shop price.
        int diamonds = m.m_ItemCount1 * shop.GetShopItemPriceByID(m.m_ItemID1) + m.m_ItemCount2 * shop.GetShopItemPriceByID(m.m_ItemID2);
        cell.ObtainFullItem();
        MessageBoxController box = UnityEngine.Object.FindObjectOfType<MessageBoxController>();
        Assert.Equal(string.Format(DataManager.GetDocText(79), diamonds), box.m_Content.text);
        box.m_RightBtn.onClick.Invoke();

        Assert.True(m.m_IsObtainAward);
        // Paid items that equal the award come out of it, floored at zero. For example, an award
        // of 30001 × 3 with a cost of 30001 × 1 held at 0 leaves 2.
        int paid = (m.m_AwardItemID == m.m_ItemID1 ? m.m_ItemCount1 : 0) + (m.m_AwardItemID == m.m_ItemID2 ? m.m_ItemCount2 : 0);
        long expected = Math.Max(0, m.m_AwardItemCount - paid);
        Assert.Equal(expected, Stock(m.m_AwardItemID));
        Assert.Equal(1, Player.ConditionList.First(c => c.type == AchieveCompleteTypes.AT_CostDiamondCount).count);
    }

    [Fact]
    public void BuyingAGiftGrantsItsItemsClearsItsBitAndHidesItsButton()
    {
        TestGame.Reset();
        new GameObject("Guide").tag = "Guide";
        // Registered as a prefab so OpenGift01UI can create the gift screen.
        MetaUi.Prefab("Gift01").AddComponent<GiftController>();
        GameObject root = MetaUi.Root("MainUI");
        root.AddComponent<MainUIController>();
        ActivityController activity = root.AddComponent<ActivityController>();
        activity.m_GiftBtn = new[] { MetaUi.Child(root, "Gift1"), MetaUi.Child(root, "Gift2"), MetaUi.Child(root, "Gift3") };
        root.SetActive(true);

        activity.OpenGift01UI();
        GiftController gift = UnityEngine.Object.FindObjectOfType<GiftController>();
        gift.PressBuy();
        EngineHost.Step();

        // After the first gift is bought, GiftNumber is 6, only the first gift button is hidden,
        // and the gun and materials are granted.
        Assert.Equal(6, Player.GiftNumber);
        Assert.Equal(new[] { false, true, true }, activity.m_GiftBtn.Select(b => b.activeSelf));
        Assert.NotNull(Player.GetGunByID(10001));
        Assert.Equal(5, Player.GetLevelMaterialCount(30001));
        // Buying closes the gift screen, and the destroyed component compares equal to null.
        Assert.True(gift == null);
    }
}
