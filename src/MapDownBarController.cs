/*
 * Drives the map screen's bottom bar. Each button opens one panel prefab under m_PrefabParent,
 * keeps at most one panel alive, and lights the matching m_Selecteds entry. The task, achievement
 * and market markers are recomputed whenever DelegetManager raises the matching refresh event. The
 * task and market buttons open their panel only once PlayerManager reports the gating wave as
 * passed; otherwise a tip built from WaveDB and MapDB names the map and wave index to reach.
 * Handlers are attached in OnEnable and detached in OnDisable, so the markers update only while
 * the bar is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class MapDownBarController : MonoBehaviour
{
    public GameObject m_DailyTaskPrefab;
    public GameObject m_MarketPrefab;
    public GameObject m_AchievementPrefab;
    public GameObject m_TopTenPrefab;
    /// <summary>
    /// Highlight objects indexed by panel. CreateUI maps panel index n to element n-1: task 1,
    /// market 2, achievement 3, top ten 4. The inspector order must follow that.
    /// </summary>
    public GameObject[] m_Selecteds;
    public GameObject m_FightIcon;
    public GameObject m_TaskNew;
    public GameObject m_AchievementNew;
    public GameObject m_MarketNew;
    public Transform m_PrefabParent;
    public GameObject m_TopenTen;

    /// <summary>
    /// The one panel instance currently shown; CreateUI destroys it before creating the next. A
    /// panel that destroys itself leaves this referring to a destroyed object, which Unity's null
    /// comparison treats as null.
    /// </summary>
    private GameObject _OpenPanel;

    void OnEnable()
    {
        // Only the task and achievement markers are hidden here; m_MarketNew keeps its last state
        // until CheckMarket runs.
        m_TaskNew.SetActive(false);
        m_AchievementNew.SetActive(false);

        ClearSelected();

        // The same method groups must be removed in OnDisable, or the singleton keeps delegates
        // pointing at this bar.
        Singleton<DelegetManager>.Instance.RefreshTaskNew += CheckTask;
        Singleton<DelegetManager>.Instance.RefreshAchievementNew += CheckAchievement;
        Singleton<DelegetManager>.Instance.RefreshMarketNew += CheckMarket;
        Singleton<DelegetManager>.Instance.CloseMapBotttomBtnBG += ClearSelected;
    }

    void OnDisable()
    {
        Singleton<DelegetManager>.Instance.RefreshTaskNew -= CheckTask;
        Singleton<DelegetManager>.Instance.RefreshAchievementNew -= CheckAchievement;
        Singleton<DelegetManager>.Instance.RefreshMarketNew -= CheckMarket;
        Singleton<DelegetManager>.Instance.CloseMapBotttomBtnBG -= ClearSelected;
    }

    public void BackToMap()
    {
        SceneManager.LoadScene(1);
    }

    private void ClearSelected()
    {
        for (int i = 0; i < m_Selecteds.Length; i++)
        {
            m_Selecteds[i].SetActive(false);
        }
    }

    public void OpenTaskUI()
    {
        // Gating wave ID. CheckTask uses the same ID, so the marker and the button unlock
        // together.
        int wave = 100210;
        if (Singleton<PlayerManager>.Instance.PassWave(wave))
        {
            CreateUI(m_DailyTaskPrefab, 1);
        }
        else
        {
            // Builds the locked-feature tip. WaveDB gives the gating wave's map ID and wave index,
            // MapDB gives that map's name, and these fill doc text 102 as {0} and {1}.
            int mapID = DataManager.WaveDB.GetDataByNameByID<int>(wave, "MapID");
            int index = DataManager.WaveDB.GetDataByNameByID<int>(wave, "WaveIndex");
            string mapName = DataManager.MapDB.GetDataByNameByID<string>(mapID, "MapName");
            string message = string.Format(DataManager.GetDocText(102), mapName, index);
            TextTips.Show(transform, message, 200, 0, 1.5f);
        }
    }

    public void OpenMarketUI()
    {
        int wave = 100310;
        if (Singleton<PlayerManager>.Instance.PassWave(wave))
        {
            // Opening the market clears its marker at once; CheckMarket can set it again on the
            // next refresh event.
            m_MarketNew.SetActive(false);
            CreateUI(m_MarketPrefab, 2);
        }
        else
        {
            int mapID = DataManager.WaveDB.GetDataByNameByID<int>(wave, "MapID");
            int index = DataManager.WaveDB.GetDataByNameByID<int>(wave, "WaveIndex");
            string mapName = DataManager.MapDB.GetDataByNameByID<string>(mapID, "MapName");
            string message = string.Format(DataManager.GetDocText(103), mapName, index);
            TextTips.Show(transform, message, 200, 0, 1.5f);
        }
    }

    public void OpenAchievementUI()
    {     
        // Achievements and top ten have no wave gate.
        CreateUI(m_AchievementPrefab, 3);
    }

    public void OpenTopTenUI()
    {
        CreateUI(m_TopTenPrefab, 4);
    }

    private void CreateUI(GameObject prefab, int index)
    {
        if (_OpenPanel != null)
        {
            Destroy(_OpenPanel);
        }

        _OpenPanel = Utils.CreatePrefab(prefab, m_PrefabParent);

        // Example: index 2 activates only m_Selecteds[1]. An index outside 1..Length leaves every
        // highlight off.
        for (int i = 0; i < m_Selecteds.Length; i++)
        {
            if (i == index - 1)
            {
                m_Selecteds[i].SetActive(true);
            }
            else
            {
                m_Selecteds[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Lights m_AchievementNew if any achievement chain has a claimable step. Only rows with
    /// StarLevel 1 are visited, as chain heads. GetAchievement walks each chain to its first undone
    /// ID, and the scan stops at the first one whose condition AchievementManager reports complete.
    /// </summary>
    private void CheckAchievement()
    {
        m_AchievementNew.SetActive(false);

        int maxRows = DataManager.AchievementDB.GetDataCount();
        for (int i = 0; i < maxRows; i++)
        {
            int starLevel = DataManager.AchievementDB.GetDataByNameByRow<int>(i, "StarLevel");

            if (starLevel == 1)
            {
                int headID = DataManager.AchievementDB.GetDataByNameByRow<int>(i, "ID");
                int achieveID = GetAchievement(headID);

                // A result of 0 means every step of this chain is done, so nothing in it is
                // claimable.
                if (achieveID > 0)
                {
                    if (!Singleton<PlayerManager>.Instance.CheckAchieveDone(achieveID))
                    {
                        if (Singleton<AchievementManager>.Instance.CheckConditionComplete(achieveID))
                        {
                            m_AchievementNew.SetActive(true);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Follows NextID links while each entry is done and returns the first undone ID, or 0 when a
    /// done entry has NextID 0. Example: 10 done with NextID 11, 11 not done, returns 11; if 11
    /// were done with NextID 0, returns 0. Recursion depth grows with the number of consecutive
    /// done entries.
    /// </summary>
    private int GetAchievement(int indexID)
    {
        if (Singleton<PlayerManager>.Instance.CheckAchieveDone(indexID))
        {
            int next = DataManager.AchievementDB.GetDataByNameByID<int>(indexID, "NextID");
            if (next != 0)
            {
                return GetAchievement(next);
            }
            else
            {
                return next;
            }
        }

        return indexID;
    }

    /// <summary>
    /// Lights m_TaskNew when the gating wave is passed and some unobtained daily task has reached
    /// its CompleteNumber. Today's progress comes from PlayerManager.GetTodayConditionNum, using
    /// the task's CompleteType and Param1 from DailyTaskDB.
    /// </summary>
    private void CheckTask()
    {
        m_TaskNew.SetActive(false);

        int wave = 100210;

        if (Singleton<PlayerManager>.Instance.PassWave(wave))
        {
            List<DailyTaskModel> list = Singleton<PlayerManager>.Instance.DailyTaskList;

            int max = list.Count;
            for (int i = 0; i < max; i++)
            {
                var taskModel = list[i];
                // Null entries in DailyTaskList are skipped.
                if (taskModel != null)
                {
                    if (!taskModel.m_IsObtain)
                    {
                        AchieveCompleteTypes type = (AchieveCompleteTypes)DataManager.DailyTaskDB.GetDataByNameByID<int>(taskModel.m_TaskID, "CompleteType");
                        int param1 = DataManager.DailyTaskDB.GetDataByNameByID<int>(taskModel.m_TaskID, "Param1");
                        int curCount = Singleton<PlayerManager>.Instance.GetTodayConditionNum(type, param1);
                        int needCount = DataManager.DailyTaskDB.GetDataByNameByID<int>(taskModel.m_TaskID, "CompleteNumber");

                        // Example: CompleteNumber 5 with 5 counted today lights the marker; 4 does
                        // not.
                        if (curCount >= needCount)
                        {
                            m_TaskNew.SetActive(true);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The marker shows only when the market's gating wave is passed and MarketManager.m_IsOpen is
    /// false.
    /// </summary>
    private void CheckMarket()
    {
        m_MarketNew.SetActive(false);

        int wave = 100310;

        if (Singleton<PlayerManager>.Instance.PassWave(wave))
        {
            if (!Singleton<MarketManager>.Instance.m_IsOpen)
            {
                m_MarketNew.SetActive(true);
            }
        }
    }
}
