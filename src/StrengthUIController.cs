/*
 * A hub window that leads to the train stone or gun buff screens. While it exists it adds to the
 * shared m_StopWorking counter and turns off grid swiping and particles. On destroy it subtracts,
 * and restores those only when the counter drops to zero, so other windows using the same counter
 * keep them off. Each open button either replaces this window with the target prefab under the
 * same parent or shows a text tip on that button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StrengthUIController : MonoBehaviour
{
    public GameObject m_TrainStonePrefab;
    public GameObject m_GunBuffPrefab;
    public GameObject m_TrainStoneEffect;
    public GameObject m_GunBuffEffect;

    public Transform m_TrainStoneBtn;
    public Transform m_GunBuffBtn;

    private void Awake()
    {
        Singleton<GlobalVariableManager>.Instance.m_StopWorking++;
        Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = false;
        DelegetManager.DoShowParticle(false);
    }

    private void OnDestroy()
    {
        Singleton<GlobalVariableManager>.Instance.m_StopWorking--;
        if (Singleton<GlobalVariableManager>.Instance.m_StopWorking <= 0)
        {
            Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = true;
            DelegetManager.DoShowParticle(true);
        }
        DelegetManager.DoHideToolTips();
    }

    private void OnEnable()
    {
        // These effects are created again each time the object is enabled, as children of this
        // window.
        Utils.CreatePrefab(m_TrainStoneEffect, this.transform);
        Utils.CreatePrefab(m_GunBuffEffect, this.transform);
    }

    public void OpenTrainStoneUI()
    {
        int openWaveID = 100110;
        // Train stones open only after a fixed wave has been passed. Otherwise the tip fills doc
        // text 75 with that wave's map name and wave index.
        if (Singleton<PlayerManager>.Instance.PassWave(openWaveID))
        {
            Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex = UITypes.UIT_TrainStone;
            Utils.CreatePrefab(m_TrainStonePrefab, this.transform.parent);

            // Unity destroys the object at the end of the frame, so the new prefab has already
            // been parented to this.transform.parent.
            Destroy(this.gameObject);
        }
        else
        {
            int mapID = DataManager.WaveDB.GetDataByNameByID<int>(openWaveID, "MapID");
            int index = DataManager.WaveDB.GetDataByNameByID<int>(openWaveID, "WaveIndex");
            string mapName = DataManager.MapDB.GetDataByNameByID<string>(mapID, "MapName");
            string str = string.Format(DataManager.GetDocText(75), mapName, index);
            TextTips.Show(m_TrainStoneBtn, str, 50, 0, 1.5f);
        }
    }

    public void OpenGunBuffUI()
    {
        bool hasOpenBuff = false;
        List<int> gunPackageList = Singleton<PlayerManager>.Instance.GetGunPackageSortIDList();
        // Gun buff opens when any owned gun has CurLevel at or above its OpenBuffLevel, and the
        // loop stops at the first such gun. An empty list, or guns not found, leads to the tip
        // instead.
        for (int i = 0; i < gunPackageList.Count; i++)
        {
            int gunID = gunPackageList[i];
            GunModel model = Singleton<PlayerManager>.Instance.GetGunByID(gunID);
            int openBuffLevel = DataManager.GunPipeDB.GetDataByNameByID<int>(gunID, "OpenBuffLevel");
            if (model != null && model.CurLevel >= openBuffLevel)
            {
                hasOpenBuff = true;
                break;
            }
        }
        if (hasOpenBuff)
        {
            // Destroy is deferred to the end of the frame, so this.transform.parent is still valid
            // for the CreatePrefab call below it.
            Destroy(this.gameObject);
            Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex = UITypes.UIT_GunBuff;
            Utils.CreatePrefab(m_GunBuffPrefab, this.transform.parent);
        }
        else
        {
            TextTips.Show(m_GunBuffBtn, DataManager.GetDocText(76), 50, 0, 1.5f);
        }
    }
}
