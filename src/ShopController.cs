/*
 * Shop screen that lists gun items or tool items and rotates a banner of gift images. While open,
 * it raises the shared m_StopWorking counter, turns off grid swiping and hides particles.
 * OnDestroy lowers the counter and restores swiping and particles only when the counter reaches 0
 * or below, so another open screen keeps them off. Start sends DoClickTabBtn with the stored shop
 * type, and that event reaches ShowShop through the subscription made in Awake. The banner
 * advances every 2 s through _LastSp and skips empty slots.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopController : MonoBehaviour
{
    public GameObject m_ShopItemPrefab;

    public GameObject m_ShopItemParent;

    public Image m_Banner;

    public Sprite[] m_Sp;

    int _SpIndex;

    Sprite[] _LastSp;

    void Awake()
    {
        Singleton<DelegetManager>.Instance.ObtainGift += ObtainGift;
        Singleton<DelegetManager>.Instance.ClickTabBtn += ShowShop;
        Singleton<GlobalVariableManager>.Instance.m_StopWorking++;
        Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = false;
        DelegetManager.DoShowParticle(false);
        InitBanner();
        // InvokeRepeating finds ChangeBanner by name. The first change happens after 2 s, then one
        // every 2 s.
        InvokeRepeating("ChangeBanner", 2, 2f);
    }

    void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.ObtainGift -= ObtainGift;
        Singleton<DelegetManager>.Instance.ClickTabBtn -= ShowShop;
        Singleton<GlobalVariableManager>.Instance.m_StopWorking--;
        if (Singleton<GlobalVariableManager>.Instance.m_StopWorking <= 0)
        {
            Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = true;
            DelegetManager.DoShowParticle(true);
        }

        DelegetManager.DoHideToolTips();
    }

    void Start()
    {
        DelegetManager.DoClickTabBtn((int)Singleton<GlobalVariableManager>.Instance.m_ShopType);
    }

    void ShowShop(int shoptype)
    {
        List<ShopItem> list = null;
        // Any type other than the gun shop shows the tools list.
        if (shoptype == (int)ShopTypes.ST_GunShop)
        {
            list = Singleton<ShopManager>.Instance.GetGunShopList();
        }
        else
        {
            list = Singleton<ShopManager>.Instance.GetToolsShopList();
        }

        var items = Utils.GetGameObjectFromParent<ShopItemController>(m_ShopItemPrefab, m_ShopItemParent, list.Count);
        for (int i = 0; i < items.Length; i++)
        {
            items[i].SetData(list[i]);
        }
    }

    void InitBanner()
    {
        // _LastSp always has four slots, and slot 3 always holds m_Sp[3]. The loop fills slots 0
        // to m_Sp.Length - 2 from the bits of GiftNumber. Example: with four sprites and
        // GiftNumber 5 (binary 101), slots 0 and 2 keep their sprites and slot 1 is emptied.
        _LastSp = new Sprite[4];
        _LastSp[3] = m_Sp[3];

        var num = Singleton<PlayerManager>.Instance.GiftNumber;

        for (var i = 0; i < m_Sp.Length - 1; i++)
        {
            var temp = 1 << i;
            if ((num & temp) > 0)
            {
                _LastSp[i] = m_Sp[i];
            }
            else
            {
                _LastSp[i] = null;
            }
        }
    }

    void ChangeBanner()
    {
        // The index wraps at m_Sp.Length. An empty slot makes the method call itself to try the
        // next slot, so it depends on a non-empty slot such as slot 3 being reachable.
        Sprite sp = _LastSp[_SpIndex];
        _SpIndex++;
        if (_SpIndex == m_Sp.Length)
        {
            _SpIndex = 0;
        }

        if (sp != null)
        {
            // The sprite is reassigned only when the name differs, which skips redundant sets.
            if (m_Banner.sprite.name != sp.name)
            {
                m_Banner.sprite = sp;
            }
        }
        else
        {
            ChangeBanner();
        }
    }

    public void BannerClick()
    {

    }

    void ObtainGift(int giftIndex)
    {
        // giftIndex counts from 1, so gift 1 empties slot 0. The banner then moves on at once
        // instead of waiting for the next tick.
        int index = giftIndex - 1;
        _LastSp[index] = null;
        ChangeBanner();
    }
}
