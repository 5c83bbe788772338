/*
 * Fills one shop row from a ShopItem and the item table, and sells that item when its button is
 * clicked. SetData must run first: it stores the item that OnBuyItem and OpenDetail read, and
 * until then both do nothing. A purchase first goes through CheckBuyItemCost, which checks the
 * price and deducts it in one step. Only after that does the reward branch on the item's ItemType,
 * calling PlayerManager, ShopManager and DelegetManager to grant the item and refresh other UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemController : MonoBehaviour
{
    public GameObject m_GunDetailPrefab;
    public GameObject m_GunCongratulationPrefab;

    public Button m_BuyBtn;
    public Image m_Icon;
    public Image m_CostIcon;
    public Text m_Title;
    public Text m_GunTitle;
    public Text m_Description;
    public Text m_Price;
    public Sprite[] m_Sp;
    public Sprite m_DiamondSp;
    public Sprite m_GoldSp;
    public Sprite m_GrayBtnSp;
    public Image m_BtnImage;
    public Sprite m_BuleSp;
    public Sprite m_YellowSp;
    public Image m_Background;
    public Sprite[] m_Border;

    /// <summary>
    /// Null until SetData runs; OnBuyItem and OpenDetail check for null and do nothing in that
    /// case.
    /// </summary>
    private ShopItem _Item;

    private void Awake()
    {
        // The listener is added once in Awake, so calling SetData again to reuse this row does not
        // stack extra click handlers.
        m_BuyBtn.onClick.AddListener(() =>
            {
                OnBuyItem();
            });
    }

    public void SetData(ShopItem shop)
    {
        _Item = shop;
        // Buying a gun, anger or energy item greys and disables the button, so it is turned back
        // on here for a row that is being reused.
        m_BuyBtn.interactable = true;

        // Only diamond and gold set the cost icon, button colour and price. Any other BuyType
        // keeps whatever the row showed before.
        if (_Item.BuyType == BuyTypes.BT_Diamond)
        {
            m_CostIcon.sprite = m_DiamondSp;
            m_CostIcon.SetNativeSize();
            m_BtnImage.sprite = m_BuleSp;
            m_Price.text = _Item.BuyPrice.ToString();
        }
        else if (_Item.BuyType == BuyTypes.BT_Gold)
        {
            m_CostIcon.sprite = m_GoldSp;
            m_CostIcon.SetNativeSize();
            m_BtnImage.sprite = m_YellowSp;
            // A gold price goes through Utils.FormatGold, while a diamond price is shown as a
            // plain number.
            m_Price.text = Utils.FormatGold(_Item.BuyPrice.ToString());
        }

        if (!m_BuyBtn.gameObject.activeInHierarchy)
        {
            m_BuyBtn.gameObject.SetActive(true);
        }


        string iconName = DataManager.ItemDB.GetDataByNameByID<string>(shop.ItemID, "ItemIcon");
        ItemTypes type = (ItemTypes)DataManager.ItemDB.GetDataByNameByID<int>(shop.ItemID, "ItemType");
        // A gun uses its full icon and the separate gun title. Other items use the title and
        // description. The fields that are not used are cleared so a reused row shows no old text.
        if (type == ItemTypes.IT_Gun)
        {
            iconName = DataManager.ItemDB.GetDataByNameByID<string>(shop.ItemID, "ItemFullIcon");
            m_GunTitle.text = DataManager.ItemDB.GetDataByNameByID<string>(shop.ItemID, "ItemName");
            m_Title.text = string.Empty;
            m_Description.text = string.Empty;
        }
        else
        {
            m_Description.text = DataManager.ItemDB.GetDataByNameByID<string>(shop.ItemID, "ItemDescription");
            m_Title.text = DataManager.ItemDB.GetDataByNameByID<string>(shop.ItemID, "ItemName");
            m_GunTitle.text = string.Empty;
        }

        // The icon is the m_Sp sprite whose name equals the table's icon name. The assignment is
        // skipped when that sprite is already shown. If no name matches, the old icon stays.
        // m_Icon.sprite must not be null, because its name is read.
        for (int i = 0; i < m_Sp.Length; i++)
        {
            Sprite sp = m_Sp[i];
            if (sp.name == iconName &&
                m_Icon.sprite.name != iconName)
            {
                m_Icon.sprite = sp;
                if (type == ItemTypes.IT_LevelMaterial || type == ItemTypes.IT_TrainStone)
                {
                    // Level materials and train stones are forced to 102x102, while every other
                    // type takes the sprite's native size.
                    m_Icon.rectTransform.sizeDelta = new Vector2(102, 102);
                }
                else
                {
                    m_Icon.SetNativeSize();
                }
                break;
            }
        }

        // Quality starts at 1, so quality 1 selects m_Border[0] and quality 3 selects m_Border[2].
        // Any value outside 1..m_Border.Length throws IndexOutOfRangeException.
        int quality = DataManager.ItemDB.GetDataByNameByID<int>(shop.ItemID, "Quality");
        if (m_Border[quality - 1].name != m_Background.sprite.name)
        {
            m_Background.sprite = m_Border[quality - 1];
        }
    }

    private void OnBuyItem()
    {
        // CheckBuyItemCost spends the currency as a side effect, so the reward below is granted
        // only after payment has succeeded. When it fails, that method has already shown the
        // shortage alert and nothing is granted.
        if (_Item != null && CheckBuyItemCost())
        {
            string itemName = DataManager.ItemDB.GetDataByNameByID<string>(_Item.ItemID, "ItemName");
            ItemTypes itemType = (ItemTypes)DataManager.ItemDB.GetDataByNameByID<int>(_Item.ItemID, "ItemType");
            switch (itemType)
            {
                case ItemTypes.IT_Gun: //枪械
                    {
                        GunModel model = new GunModel(_Item.ItemID);
                        // The slot index decides which congratulation is shown. Above zero, that
                        // slot and the gun lock UI are refreshed and SetAutoGun is used. Zero or
                        // below uses SetReplayGun.
                        model.SlotIndex = Singleton<PlayerManager>.Instance.GetSlotPosition();
                        Singleton<PlayerManager>.Instance.AddCondition(AchieveCompleteTypes.AT_GunCount);
                        Singleton<PlayerManager>.Instance.AddTodayCondation(AchieveCompleteTypes.AT_GunCount);
                        Singleton<PlayerManager>.Instance.SaveGunPackageList(model);
                        // The gun is taken out of the shop stock, and this row's button is greyed
                        // and disabled so the same gun cannot be bought twice from it.
                        Singleton<ShopManager>.Instance.RemoveGunFromShop(_Item.ItemID);
                        DelegetManager.DoBuyGun();
                        m_BtnImage.sprite = m_GrayBtnSp;
                        m_BuyBtn.interactable = false;

                        // This needs an active object tagged "SubWindow" to parent the
                        // congratulation prefab. Without one, canvas is null and the next lines
                        // throw.
                        GameObject canvas = GameObject.FindGameObjectWithTag("SubWindow");
                        if (model.SlotIndex > 0)
                        {
                            DelegetManager.DoRefreshGunBySlotIndex(model.SlotIndex);
                            GameObject go = Utils.CreatePrefab(m_GunCongratulationPrefab, canvas.transform);
                            GunCongratulationController controller = go.GetComponent<GunCongratulationController>();
                            controller.SetAutoGun(model.ID);
                            DelegetManager.DoRefreshGunLockUI();
                        }
                        else
                        {
                            GameObject go = Utils.CreatePrefab(m_GunCongratulationPrefab, canvas.transform);
                            GunCongratulationController controller = go.GetComponent<GunCongratulationController>();
                            controller.SetReplayGun(model.ID);
                        }
                        DelegetManager.DoRefreshGunNew();
                    }
                    break;
                case ItemTypes.IT_Gold: //金币
                    {
                        // The gold reward scales with the GoldStacks of the furthest wave passed.
                        // A waveID of 0 means no wave has been passed, so a fixed starting wave ID
                        // is looked up instead.
                        int waveID = Singleton<PlayerManager>.Instance.PassMaxWaveID;
                        if (waveID == 0)
                        {
                            waveID = 100101;
                        }
                        int timeFactor = DataManager.WaveDB.GetDataByNameByID<int>(waveID, "GoldStacks");
                        // 86400 times GoldStacks, e.g. GoldStacks 3 gives 259200 gold, in long so
                        // a large factor does not overflow.
                        long gold = 86400L * timeFactor;
                        Singleton<PlayerManager>.Instance.AddGold(gold);
                    }
                    break;
                case ItemTypes.IT_Anger: //愤怒值
                    {

                        // Anger and energy add fixed amounts and then disable this row. The gold,
                        // level material and train stone branches leave the button enabled, so
                        // those items can be bought again.
                        DelegetManager.DoAddAnger(4000);
                        m_BtnImage.sprite = m_GrayBtnSp;
                        m_BuyBtn.interactable = false;
                    }
                    break;
                case ItemTypes.IT_Energy: //能量值
                    {

                        DelegetManager.DoAddEnergy(7200);
                        m_BtnImage.sprite = m_GrayBtnSp;
                        m_BuyBtn.interactable = false;
                    }
                    break;
                case ItemTypes.IT_LevelMaterial://进阶材料
                    {
                        // Each purchase adds one unit of the bought item ID to the player's level
                        // material list.
                        Singleton<PlayerManager>.Instance.AddLevelMaterialList(_Item.ItemID, 1);
                    }
                    break;
                case ItemTypes.IT_TrainStone://枪械强化材料
                    {
                        Singleton<PlayerManager>.Instance.AddTrainStoneList(_Item.ItemID, 1);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Checks that the player can pay and, if so, spends the price in the same call. It returns
    /// true only after a deduction. Any BuyType other than diamond or gold returns false without
    /// showing an alert.
    /// </summary>
    private bool CheckBuyItemCost()
    {//检查花费是否足够
        int cost = _Item.BuyPrice;
        if (_Item.BuyType == BuyTypes.BT_Diamond)
        {
            if (Singleton<PlayerManager>.Instance.HasEnoughDiamond(cost))
            {
                Singleton<PlayerManager>.Instance.CostDiamond(cost);
                return true;
            }
            else
            {
                DelegetManager.DoShowShopAlert(DataManager.GetDocText(100002));
            }
        }
        else if (_Item.BuyType == BuyTypes.BT_Gold)
        {
            if (Singleton<PlayerManager>.Instance.HasEnoughGold(cost))
            {
                Singleton<PlayerManager>.Instance.CostGold(cost);
                return true;
            }
            else
            {
                DelegetManager.DoShowShopAlert(DataManager.GetDocText(100003));
            }
        }
        return false;
    }

    public void OpenDetail()
    {
        // The detail window opens only for items from the gun shop. It is parented under the
        // object tagged "SubWindow", like the congratulation prefab.
        if (_Item != null && _Item.ShopType == ShopTypes.ST_GunShop)
        {
            GameObject canvas = GameObject.FindGameObjectWithTag("SubWindow");
            GameObject go = Utils.CreatePrefab(m_GunDetailPrefab, canvas.transform);
            GunDetailController controller = go.GetComponent<GunDetailController>();
            controller.SetData(_Item.ItemID);
        }
    }
}
