/*
 * Formation screen: on enable it lists the player's guns in the order PlayerManager sorts them,
 * one row per gun, and fills the slots of equipped guns. While the screen exists it raises the
 * m_StopWorking counter, disables grid swiping and hides particles. OnDestroy lowers the counter
 * and restores swiping and particles only when it reaches 0, so another open screen keeps them
 * off.
 */
using System.Collections.Generic;
using UnityEngine;

public class GunFormationUIController : MonoBehaviour
{
    public GameObject m_GunCellPrefab;
    public GameObject m_PrefabParent;
    public GunFormationSlotController[] m_GunSlots;

    private List<GunModel> _GunList;

    private void Awake()
    {
        Singleton<DelegetManager>.Instance.RefreshGun += RefreshCell;
        Singleton<GlobalVariableManager>.Instance.m_StopWorking++;
        Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = false;
        DelegetManager.DoShowParticle(false);
    }

    private void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.RefreshGun -= RefreshCell;
        Singleton<GlobalVariableManager>.Instance.m_StopWorking--;
        if (Singleton<GlobalVariableManager>.Instance.m_StopWorking <= 0)
        {
            DelegetManager.DoShowParticle(true);
            Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = true;
        }
        DelegetManager.DoHideToolTips();
    }

    private void OnEnable()
    {
        _GunList = Singleton<PlayerManager>.Instance.GetGunBagBySort();
        int gunCount = _GunList.Count;
        for (int i = 0; i < m_GunSlots.Length; i++)
        {
            var slot = m_GunSlots[i];
            // Every slot is cleared first, so slots with no equipped gun stay locked.
            slot.ClearData();
        }
        for (int i = 0; i < gunCount; i++)
        {
            // A new row is created for each gun on every enable, while RefreshCell reuses rows
            // through GetGameObjectFromParent.
            GameObject goGun = Utils.CreatePrefab(m_GunCellPrefab, m_PrefabParent.transform);
            var gunModel = _GunList[i];
            GunFormationCellController ctrl = goGun.GetComponent<GunFormationCellController>();
            ctrl.SetData(gunModel.ID);
            if (gunModel != null && gunModel.SlotIndex > 0)
            {
                // SlotIndex is 1-based: slot 1 maps to m_GunSlots[0]; a gun in m_DestroyGun shows
                // a grave instead of its data.
                var slot = m_GunSlots[gunModel.SlotIndex - 1];
                if (Singleton<GlobalVariableManager>.Instance.m_DestroyGun.Contains(gunModel.ID))
                {
                    slot.DestroyGun();
                }
                else
                {
                    slot.SetData(gunModel.ID, gunModel.SlotIndex);
                }
            }
        }
    }

    /// <summary>
    /// Rebinds rows only; slots update through their own RefreshGun handlers on the same event.
    /// </summary>
    private void RefreshCell()
    {
        _GunList.Clear();
        _GunList = Singleton<PlayerManager>.Instance.GetGunBagBySort();
        int gunCount = _GunList.Count;
        GunFormationCellController[] ctrls = Utils.GetGameObjectFromParent<GunFormationCellController>(m_GunCellPrefab, m_PrefabParent, gunCount);
        for (int i = 0; i < gunCount; i++)
        {
            var gunModel = _GunList[i];
            ctrls[i].SetData(gunModel.ID);
        }
    }
}
