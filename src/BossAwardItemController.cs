/*
 * Fills one award row. It picks the sprite from m_Sp whose name matches the item's ItemIcon. Gold
 * amounts go through Utils.FormatGold, and other items show as name x count.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// BOSS通关后，获取的物品的数据项
/// </summary>
public class BossAwardItemController : MonoBehaviour
{
	/// <summary>
	/// 精灵列表
	/// </summary>
	public Sprite[] m_Sp;
	/// <summary>
	/// 物品图标
	/// </summary>
	public Image m_Icon;
	/// <summary>
	/// 物品的个数
	/// </summary>
	public Text m_ItemCount;

	public void SetData(int itemID, int number)
	{
		string icon = DataManager.ItemDB.GetDataByNameByID<string> (itemID, "ItemIcon");
		for (int i = 0; i < m_Sp.Length; ++i)
		{
			Sprite sp = m_Sp [i];
			// Swaps only when the current sprite differs. If nothing matches, the previous icon
			// stays.
			if (sp.name == icon && m_Icon.sprite.name != icon)
			{
				m_Icon.sprite = sp;
				break;
			}
		}

		ItemTypes type = (ItemTypes)DataManager.ItemDB.GetDataByNameByID<int> (itemID, "ItemType");
		if (type == ItemTypes.IT_Gold)
		{
			m_ItemCount.text = Utils.FormatGold(number.ToString());
		}
		else
		{
			string itemName = DataManager.ItemDB.GetDataByNameByID<string> (itemID, "ItemName");
			m_ItemCount.text = string.Format ("{0} x {1}", itemName, number);
		}
	}
}
