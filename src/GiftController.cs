/*
 * Purchase panel for one gift: SetData picks the gift, and PressBuy or a matching BuyGiftItem
 * event buys it. A purchase charges the GiftDB diamond price, flips the gift's bit in the player's
 * GiftNumber, and grants each listed item before destroying the panel. Enabling the panel calls
 * DelegetManager.DoCloseBattle.
 */
using UnityEngine;

public class GiftController : MonoBehaviour {
    int _GiftID;

    // Use this for initialization
    void Awake () {
        Singleton<DelegetManager>.Instance.BuyGiftItem += HandleBuyGiftItem;
	}

    void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.BuyGiftItem -= HandleBuyGiftItem;
    }

    void OnEnable()
    {
        DelegetManager.DoCloseBattle();
    }

    public void SetData(int giftID)
    {
        _GiftID = giftID;
    }

    bool _RepeatClick;

    public void PressBuy()
    {
        if(_RepeatClick)
        {
            return;
        }

        // Clicks are ignored for 0.5 s after each press; the event path through HandleBuyGiftItem
        // skips this guard.
        StartCoroutine(Utils.DelayFunction(0.5f, delegate()
                                           {
                                                _RepeatClick = false;
                                           }));

        _RepeatClick = true;
        BuyItem();
    }

    void BuyItem()
    {
        int price = DataManager.GiftDB.GetDataByNameByID<int>(_GiftID, "DiamondCount");
        if(Singleton<PlayerManager>.Instance.HasEnoughDiamond(price))
        {
            
            SaveGiftData();
            
            DelegetManager.DoObtainGift(_GiftID);
            Singleton<PlayerManager>.Instance.CostDiamond(price);

            string giftIDs = DataManager.GiftDB.GetDataByNameByID<string>(_GiftID, "GiftItem");
            // GiftItem and GiftItemCount are semicolon lists paired by position, so the counts
            // list needs at least as many entries as the IDs.
            string[] itemIDs = giftIDs.Split(';');

            string giftCounts = DataManager.GiftDB.GetDataByNameByID<string>(_GiftID, "GiftItemCount");
            string[] itemCounts = giftCounts.Split(';');
            
            for(int i = 0; i < itemIDs.Length; i ++)
            {
                int itemID = System.Convert.ToInt32(itemIDs[i]);
                int itemCount = System.Convert.ToInt32(itemCounts[i]);
                Singleton<PlayerManager>.Instance.AddItem(itemID, itemCount);
            }

            CloseUI();
        }
    }

    void SaveGiftData()
    {
        int giftIndex = _GiftID - 1;
        // XOR toggles the gift's bit: gift ID 3 gives index 2 and mask 4, and buying the same gift
        // again clears it.
        int temp = 1 << giftIndex;
        int GiftNumber = Singleton<PlayerManager>.Instance.GiftNumber;
        Singleton<PlayerManager>.Instance.GiftNumber = GiftNumber ^ temp;
    }

    public void CloseUI()
    {
        Destroy(gameObject);
    }

    void HandleBuyGiftItem (int giftID)
    {
        // _GiftID stays 0 until SetData runs, so such a panel ignores the event.
        if(_GiftID > 0 &&_GiftID == giftID)
        {
            BuyItem();
        }
    }
}
