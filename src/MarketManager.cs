/*
 * Runs a four-slot exchange market: slot 0 holds an extra award and slots 1 to 3 hold trades, each
 * rolled from MarketDB row 1 through DropGroupManager. Init must run first. It builds empty slots,
 * then rerolls everything if no refresh time is stored or the stored time has passed, and
 * otherwise loads the saved list. The refresh deadline and the slot list, including which awards
 * are claimed, are kept in PlayerPrefs as a time string and as JSON.
 */
using UnityEngine;
using System;
using LitJson;

public class MarketManager : Singleton<MarketManager>
{
    public string m_RefreshTime;
    public bool m_IsOpen = false;
    /// <summary>
    /// Index 0 is the extra award and 1 to 3 are trades; GetMarketList may replace this array with
    /// one of the stored length.
    /// </summary>
    public MarketModel[] m_MarketList = new MarketModel[4];

    public void Init() 
    {
        m_IsOpen = true;
        for (int i = 0; i < m_MarketList.Length; ++i)
        {
            m_MarketList[i] = new MarketModel();
        }
        m_RefreshTime = PlayerPrefs.GetString("MarketRefreshTime", null);
        // Because || short-circuits, GetRestSeconds never parses a missing time; a deadline at or
        // before now triggers a full reroll.
        if (string.IsNullOrEmpty(m_RefreshTime) || GetRestSeconds() <= 0)
        {
            RefreshTime();
        }
        else
        {
            // Loading replaces the fresh slots built above; with no stored list they stay as
            // built, with all IDs 0.
            GetMarketList();
        }
    }

    public void RefreshTime()
    {
        int refreshtime = DataManager.MarketDB.GetDataByNameByID<int>(1, "RefreshTime");
        DateTime now = DateTime.Now;
        now = now.AddSeconds(refreshtime);
        // The deadline is local time plus the table's RefreshTime seconds, stored as a 14-digit
        // year-to-second stamp that GetRestSeconds parses back with the same format.
        m_RefreshTime = now.ToString("yyyyMMddHHmmss");
        SaveRefreshTime();

        //随机额外物品
        RefreshExtraItem();

        //从第一个开始随机物品,第一个物品为额外物品
        for (int i = 1; i < m_MarketList.Length; ++i)
        {
            //刷新兑换物品
            //获取兑换物品
            int GroupID = DataManager.MarketDB.GetDataByNameByID<int>(1, string.Format("AwardItemGroup{0}", i));
            //获取兑换数量
            int numGroup = DataManager.MarketDB.GetDataByNameByID<int>(1, string.Format("AwardNumGroup{0}", i));

            // Item and count each come from their own drop group, so the count is the rolled group
            // entry itself; a roll that finds no entry gives 0.
            int itemID = Singleton<DropGroupManager>.Instance.GetRandomId(GroupID);
            int count = Singleton<DropGroupManager>.Instance.GetRandomId(numGroup);
            m_MarketList[i].SetAwardData(i, itemID, count);
            //是否消耗2种物品
            int needTwoRate = DataManager.MarketDB.GetDataByNameByID<int>(1, string.Format("NeedItemNumRate{0}", i));
            // Roll is 1..9999 against a rate out of 10000: a roll above the rate sets only the
            // first cost and clears the second; a roll within it gives both.
            int roll = UnityEngine.Random.Range(1, 10000);
            if (roll > needTwoRate)
            {
                //第一种物品
                int IDItem1 = DataManager.MarketDB.GetDataByNameByID<int>(1, string.Format("NeedItemGroup{0}_1", i));
                int numItem1 = DataManager.MarketDB.GetDataByNameByID<int>(1, string.Format("NeedNumGroup{0}_1", i));
                int itemID1 = Singleton<DropGroupManager>.Instance.GetRandomId(IDItem1);
                int count1 = Singleton<DropGroupManager>.Instance.GetRandomId(numItem1);
                m_MarketList[i].SetItemData1(itemID1, count1);
                // Clears the second cost so one left from an earlier refresh is not kept.
                m_MarketList[i].SetItemData2(0, 0);
            }
            else
            {
                //第一种物品
                int IDItem1 = DataManager.MarketDB.GetDataByNameByID<int>(1, string.Format("NeedItemGroup{0}_1", i));
                int numItem1 = DataManager.MarketDB.GetDataByNameByID<int>(1, string.Format("NeedNumGroup{0}_1", i));

                int itemID1 = Singleton<DropGroupManager>.Instance.GetRandomId(IDItem1);
                int count1 = Singleton<DropGroupManager>.Instance.GetRandomId(numItem1);
                m_MarketList[i].SetItemData1(itemID1, count1);

                //第二种物品的种类
                int IDItem2 = DataManager.MarketDB.GetDataByNameByID<int>(1, string.Format("NeedItemGroup{0}_2", i));
                int numItem2 = DataManager.MarketDB.GetDataByNameByID<int>(1, string.Format("NeedNumGroup{0}_2", i));
                int itemID2 = Singleton<DropGroupManager>.Instance.GetRandomId(IDItem2);
                int count2 = Singleton<DropGroupManager>.Instance.GetRandomId(numItem2);
                m_MarketList[i].SetItemData2(itemID2, count2);
            }
        }
        
        // Not followed by PlayerPrefs.Save here, so the list reaches disk on a later PlayerPrefs
        // save.
        SetMarketList();
    }
    /// <summary>
    /// 界面可以点击，但到达气泡出现时间时额外物品变灰色，不能再点击
    /// </summary>
    /// <returns></returns>
    public bool CanObtainExtraAward()
    {
        // Open once every trade is claimed, until the extra award itself is claimed.
        bool isOpen = !m_MarketList[0].m_IsObtainAward;
        //第一个不是物品是额外物品
        for (int i = 1; i < m_MarketList.Length; ++i)
        {
            // Any unclaimed trade in slots 1 to 3 closes the extra award.
            if (!m_MarketList[i].m_IsObtainAward)
            {
                isOpen = false;
            }
        }
        return isOpen;
    }

    //保存商店刷新时间
    private void SaveRefreshTime()
    {
        PlayerPrefs.SetString("MarketRefreshTime", m_RefreshTime);
        PlayerPrefs.Save();
    }

    //刷新额外物品
    private void RefreshExtraItem() 
    {
        //兑换种类
        int GroupID = DataManager.MarketDB.GetDataByNameByID<int>(1, "ExtraItemGroup");
        //兑换物品数量
        int numGroup = DataManager.MarketDB.GetDataByNameByID<int>(1, "ExtraNumGroup");
        int itemID = Singleton<DropGroupManager>.Instance.GetRandomId(GroupID);
        int count = Singleton<DropGroupManager>.Instance.GetRandomId(numGroup);
        m_MarketList[0].SetAwardData(0, itemID, count);
    }

    //取本地物品列表
    private void GetMarketList()
    {
        string json = PlayerPrefs.GetString("MarketList", string.Empty);
        if (!string.IsNullOrEmpty(json))
        {
            // LitJson rebuilds the whole array from the stored JSON, including each slot's claimed
            // flag.
            m_MarketList = JsonMapper.ToObject<MarketModel[]>(json);
        }
    }

    //保存商店物品列表
    private void SetMarketList()
    {
        PlayerPrefs.SetString("MarketList", JsonMapper.ToJson(m_MarketList));
    }

    //领取商品
    public void ObtainMarketAward(int index)
    {
        // Only the upper bound is checked, so a negative index throws IndexOutOfRangeException.
        if (index < m_MarketList.Length)
        {
            m_MarketList[index].m_IsObtainAward = true;
            SetMarketList();
        }
    }
    //获取商店刷新时间剩余 秒
    public int GetRestSeconds() 
    {
        // A null format provider means the current culture, and a stored string not in this exact
        // format throws FormatException. The result is positive before the deadline and zero or
        // negative after it.
        DateTime time = DateTime.ParseExact(m_RefreshTime, "yyyyMMddHHmmss", null);
        TimeSpan ts = time.Subtract(DateTime.Now);
        return Convert.ToInt32(ts.TotalSeconds);
    }
}
