/*
 * Fills the daily task panel. When PlayerManager's task list is empty, it draws one random task
 * per cell, each of a different completion type, and saves it; otherwise it reloads the saved task
 * IDs by cell index. Enabling the panel closes the battle view, and closing it destroys the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyTaskController : MonoBehaviour
{
	public DailyTaskCellController[] m_Cells;

	private void OnDestroy()
	{
		DelegetManager.DoHideToolTips();
	}

	private void OnEnable()
	{
		DelegetManager.DoCloseBattle();
	}

	private void Start()
	{
		var tTasks = Singleton<PlayerManager>.Instance.DailyTaskList;

		if (tTasks.Count == 0)
		{
			var list = new List<AchieveCompleteTypes>();
			list.Add(AchieveCompleteTypes.AT_KillMonsterCount);
			list.Add(AchieveCompleteTypes.AT_TrainStoneCount);
			list.Add(AchieveCompleteTypes.AT_RandomBuffCount);
			list.Add(AchieveCompleteTypes.AT_ClickDevilCount);

			// Each chosen type is removed from the list, so no two cells share a type; this
			// requires at most four cells.
			for (var i = 0; i < m_Cells.Length; ++i)
			{
				var tRandom = Random.Range(0, list.Count);
				ChoiceTask(list[tRandom], i);
				list.RemoveAt(tRandom);
			}
		}
		else
		{
			for(var i = 0; i < m_Cells.Length; ++i)
			{
				// The saved list must hold at least as many entries as there are cells.
				var tTask = tTasks[i];

				if (tTask != null)
				{
					m_Cells[i].SetData(tTask.m_TaskID);
				}
			}
		}
	}

	void ChoiceTask(AchieveCompleteTypes randomType, int index)
	{
		var tTypeTasks = new List<int>();
		var count = DataManager.DailyTaskDB.GetDataCount();
		var i = 0;

		// Collects every table ID whose CompleteType matches; at least one must exist for the
		// random pick below.
		for (; i<count; ++i)
		{
			var id = DataManager.DailyTaskDB.GetDataByNameByRow<int>(i, "ID");
			var tType = (AchieveCompleteTypes) DataManager.DailyTaskDB.GetDataByNameByID<int>(id, "CompleteType");

			if (tType == randomType)
			{
				tTypeTasks.Add(id);
			}
		}

		var tRandomIndex = Random.Range(0, tTypeTasks.Count);
		var taskID = tTypeTasks[tRandomIndex];
		m_Cells[index].SetData(taskID);

		Singleton<PlayerManager>.Instance.AddDailyTaskList(taskID);
	}
	
	public void CloseUI()
	{
		DelegetManager.DoCloseMapBotttomBtnBG();
		Object.Destroy(gameObject);
	}
}
