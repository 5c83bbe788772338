/*
 * One formation slot, identified by a 1-based index. ClearData shows the locked state, SetData
 * binds a gun and index, and DestroyGun shows a grave. When a row broadcasts ChoiceGun, every
 * bound slot shows an arrow and remembers the chosen gun; clicking the slot equips it there, then
 * resets rows and arrows through HiddenButton(false) and ClearGunSlotArrow. RefreshGun re-reads
 * the gun by slot index, so after a swap each slot follows whatever is equipped at its index.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunFormationSlotController : MonoBehaviour
{
    public GameObject m_Lock;
    public GameObject m_Grave;
    public Image m_Icon;
    public Sprite[] m_Sp;
    public GameObject m_Arrow;

    /// <summary>
    /// Stays 0 until SetData; ShowArrow and RefreshGun ignore a slot with index 0.
    /// </summary>
    private int _Index;
    private int _GunID;
    /// <summary>
    /// Gun picked by a formation row, 0 when none; cleared by HideArrow.
    /// </summary>
    private int _ChangeGunID;

    public GameObject m_Info;
    public Text m_GunLv;
    public Text m_GunAttack;

    private void Awake()
    {
        Singleton<DelegetManager>.Instance.ChoiceGun += ShowArrow;
        Singleton<DelegetManager>.Instance.ClearGunSlotArrow += HideArrow;
        Singleton<DelegetManager>.Instance.RefreshGun += RefreshGun;
    }

    private void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.ChoiceGun -= ShowArrow;
        Singleton<DelegetManager>.Instance.ClearGunSlotArrow -= HideArrow;
        Singleton<DelegetManager>.Instance.RefreshGun -= RefreshGun;
    }

    public void ClearData()
    {
        m_Arrow.SetActive(false);
        m_Icon.gameObject.SetActive(false);
        m_Lock.SetActive(true);
        m_Info.SetActive(false);
        m_Grave.SetActive(false);
    }

    public void DestroyGun()
    {
        m_Lock.SetActive(false);
        m_Grave.SetActive(true);
    }

    public void SetData(int gunID, int index)
    {
        _Index = index;
        _GunID = gunID;
        m_Lock.SetActive(false);
        m_Arrow.SetActive(false);
        m_Icon.gameObject.SetActive(true);
        m_Info.SetActive(true);
        RefreshGun();
    }

    /// <summary>
    /// Looks the gun up by slot index rather than by _GunID, then updates _GunID, so the slot shows
    /// the current occupant after any swap.
    /// </summary>
    private void RefreshGun()
    {
        if (_Index > 0)
        {
            GunModel model = Singleton<PlayerManager>.Instance.GetGunBySlotIndex(_Index);
            _GunID = model.ID;
            m_GunLv.text = model.CurLevel.ToString();
            m_GunAttack.text = Utils.FormatGold(model.Attack.ToString());
            var fullIcon = DataManager.ItemDB.GetDataByNameByID<string>(_GunID, "ItemFullIcon");
            for (int index = 0; index < m_Sp.Length; index++)
            {
                var sprite = m_Sp[index];
                if (sprite.name == fullIcon && m_Icon.sprite.name != fullIcon)
                {
                    m_Icon.sprite = sprite;
                    m_Icon.SetNativeSize();
                    break;
                }
            }
        }
    }

    private void ShowArrow(int gunID)
    {
        if (_Index > 0)
        {
            _ChangeGunID = gunID;
            m_Arrow.SetActive(true);
        }
    }

    /// <summary>
    /// Only swaps when a gun has been picked and it differs from the one already here; otherwise
    /// the click just resets the screen.
    /// </summary>
    public void ClickGun()
    {
        if (_ChangeGunID != _GunID && _ChangeGunID > 0)
        {
            GunModel oldModel = Singleton<PlayerManager>.Instance.GetGunBySlotIndex(_Index);
            GunModel newModel = Singleton<PlayerManager>.Instance.GetGunByID(_ChangeGunID);
            if (oldModel != null && newModel != null)
            {
                // 替换上场的枪
                // 查看被替换的枪是否上场
                int slotIndex = newModel.SlotIndex;
                // If the picked gun sits in another slot, the two trade places: slot 1 holding A
                // with B picked from slot 3 puts B in 1 and A in 3.
                if (slotIndex > 0)
                {
                    Singleton<PlayerManager>.Instance.AddGunToPackage(_ChangeGunID, _Index);
                    Singleton<PlayerManager>.Instance.AddGunToPackage(_GunID, slotIndex);
                }
                else
                {
                    // Otherwise the old gun leaves the formation (SlotIndex 0) and the new gun
                    // takes this index; each model is saved after its change.
                    oldModel.SlotIndex = 0;
                    oldModel.UnEquipGun(_Index);
                    Singleton<PlayerManager>.Instance.SaveGunPackageList(oldModel);
                    newModel.SlotIndex = _Index;
                    newModel.EquipGun(_Index);
                    Singleton<PlayerManager>.Instance.SaveGunPackageList(newModel);
                }
                // Triggers RefreshGun on every slot and RefreshCell on the formation screen.
                DelegetManager.DoRefreshGun();
            }
        }
        // Runs on every click, even when nothing was swapped, so rows re-enable and all arrows
        // clear.
        DelegetManager.DoHiddenButton(false);
        DelegetManager.DoClearGunSlotArrow();
    }

    private void HideArrow()
    {
        m_Arrow.SetActive(false);
        _ChangeGunID = 0;
    }
}
