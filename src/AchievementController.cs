/*
 * Builds the achievement list when the panel starts. Each table row with StarLevel 1 heads a chain
 * linked by NextID. GetAchievement walks that chain past claimed entries to the first unclaimed
 * one, and chains whose entries are all claimed are left out. The chosen entries get their claim
 * state, sort number and progress, are sorted with AchievementCompare, and each becomes a cell
 * through SetData.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementController : MonoBehaviour
{
    public GameObject m_AchievePrefab;
    public Transform m_Parent;

    private List<AchievementModle> _AchieveList;

    void OnEnable()
    {
        DelegetManager.DoCloseBattle();
    }

    void Start()
    {
        _AchieveList = new List<AchievementModle>();
        int count = DataManager.AchievementDB.GetDataCount();
        for (int i = 0; i < count; i++)
        {
            int starLevel = DataManager.AchievementDB.GetDataByNameByRow<int>(i, "StarLevel");
            if (starLevel == 1)
            {
                int headID = DataManager.AchievementDB.GetDataByNameByRow<int>(i, "ID");
                // For example, if head 101 is claimed and its NextID 102 is not, the row for 102
                // is shown. A result of 0 means the whole chain is claimed.
                int achieveID = GetAchievement(headID);
                if (achieveID > 0)
                {
                    AchievementModle amodle = new AchievementModle();
                    amodle.id = achieveID;
                    amodle.isObtain = Singleton<PlayerManager>.Instance.CheckAchieveDone(achieveID);
                    amodle.sort = DataManager.AchievementDB.GetDataByNameByID<int>(achieveID, "SortNumber");
                    amodle.curCount = Singleton<AchievementManager>.Instance.GetConditionCompleteCount(achieveID);
                    _AchieveList.Add(amodle);
                }
            }
        }

        // Sorting is done before any cell is created, so the cells are created in sorted order.
        AchievementCompare compare = new AchievementCompare();
        _AchieveList.Sort(compare.Compare);

        for (int j = 0; j < _AchieveList.Count; j++)
        {
            GameObject cellGo = Utils.CreatePrefab(m_AchievePrefab, m_Parent);
            AchievementCellController cell = cellGo.GetComponent<AchievementCellController>();
            AchievementModle model = _AchieveList[j];
            cell.SetData(model.id, model.curCount, model.isObtain);
        }
    }

    /// <summary>
    /// Recursion stops at the first unclaimed ID, or at a NextID of 0, which is returned as is.
    /// </summary>
    int GetAchievement(int indexID)
    {
        bool isObtain = Singleton<PlayerManager>.Instance.CheckAchieveDone(indexID);
        if (isObtain)
        {
            int nextIndex = DataManager.AchievementDB.GetDataByNameByID<int>(indexID, "NextID");
            if (nextIndex == 0)
            {
                return nextIndex;
            }
            return GetAchievement(nextIndex);
        }
        else
        {
            return indexID;
        }
    }

    public void CloseUI()
	{
        DelegetManager.DoCloseMapBotttomBtnBG();
		Destroy (this.gameObject);
	}
}
