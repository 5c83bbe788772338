/*
 * Shows one daily task row from DailyTaskDB: its description, award icon and count, progress as
 * "now/needed", and a claim button. SetData picks one of three states: already claimed (button
 * disabled, progress shown complete), complete but unclaimed (button enabled and wired to
 * ObtainAward), or unfinished (button disabled, progress in red). ObtainAward grants the item,
 * records the claim, disables the button and shows a floating tip.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyTaskCellController : MonoBehaviour
{
	public ItemController m_Award;
	public Text m_AwardNumber;
	public ButtonController m_ObtainBtn;
	public Text m_CompleteNumber;
	public Text m_TaskDesciption;

	private int _TaskID;

	public void SetData(int taskID)
	{
		_TaskID = taskID;
		var tNow = 0;

		m_TaskDesciption.text = DataManager.DailyTaskDB.GetDataByNameByID<string>(taskID, "Description");

		var tCompleteNumber = DataManager.DailyTaskDB.GetDataByNameByID<int>(taskID, "CompleteNumber");
		var tAwardItemID = DataManager.DailyTaskDB.GetDataByNameByID<int>(taskID, "AwardItemID");
		var tAwardNumber = DataManager.DailyTaskDB.GetDataByNameByID<int>(taskID, "AwardNumber");

		// The item's own count display is turned off; the amount is shown in m_AwardNumber
		// instead.
		m_Award.SetData(tAwardItemID, 0, ItemCountDisplayTypes.ICDT_None, true);

		if (Singleton<PlayerManager>.Instance.IsObtainedDailyTask(_TaskID))
		{
			m_ObtainBtn.BtnDisable();
			m_ObtainBtn.Content(DataManager.GetDocText(99));
			m_CompleteNumber.color = Color.green;

			// A claimed task reports full progress without querying today's counters.
			tNow = tCompleteNumber;
		}
		else
		{
			var tCompleteType = (AchieveCompleteTypes)DataManager.DailyTaskDB.GetDataByNameByID<int>(taskID, "CompleteType");
			var tParam1 = DataManager.DailyTaskDB.GetDataByNameByID<int>(taskID, "Param1");

			tNow = Singleton<PlayerManager>.Instance.GetTodayConditionNum(tCompleteType, tParam1);

			if (tNow >= tCompleteNumber)
			{
				m_ObtainBtn.BtnEnable();
				// The click handler is wired only when the task's progress has reached the
				// required number.
				m_ObtainBtn.ButtonClick = ObtainAward;
				m_CompleteNumber.color = Color.green;
			}
			else
			{
				m_ObtainBtn.BtnDisable();
				m_CompleteNumber.color = Color.red;
			}

			m_ObtainBtn.Content(DataManager.GetDocText(12));
		}

		m_CompleteNumber.text = string.Format("{0}/{1}", tNow, tCompleteNumber);
		m_AwardNumber.text = tAwardNumber.ToString();
	}

	public void ObtainAward()
	{
		if (_TaskID > 0)
		{
			// The claim check keeps the same task from being granted twice.
			if (!Singleton<PlayerManager>.Instance.IsObtainedDailyTask(_TaskID))
			{
				var tAwardItemID = DataManager.DailyTaskDB.GetDataByNameByID<int>(_TaskID, "AwardItemID");
				var tAwardNumber = DataManager.DailyTaskDB.GetDataByNameByID<int>(_TaskID, "AwardNumber");
				var tCompleteNumber = DataManager.DailyTaskDB.GetDataByNameByID<int>(_TaskID, "CompleteNumber");

				Singleton<PlayerManager>.Instance.AddItem(tAwardItemID, tAwardNumber);
				Singleton<PlayerManager>.Instance.ObtainDailyTaskAward(_TaskID);

				m_ObtainBtn.BtnDisable();
				m_ObtainBtn.Content(DataManager.GetDocText(99));

				DelegetManager.DoRefreshTaskNew();

				var tItemName = DataManager.ItemDB.GetDataByNameByID<string>(tAwardItemID, "ItemName");
				// Doc text 135 is a format string that takes the item name and the amount.
				var tShowInfo = string.Format(DataManager.GetDocText(135), tItemName, tAwardNumber);
				TextTips.Show(m_ObtainBtn.transform, tShowInfo, 1.5f);
			}
		}
	}
}
