/*
 * Shows a boss portrait using the sprite named by MonsterIcon. A passed boss shows in full colour
 * with the lock hidden, otherwise the lock shows and the icon is tinted grey.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// boss的小头像
/// </summary>
public class BossIconController : MonoBehaviour 
{
	/// <summary>
	/// boss小头像
	/// </summary>
	public Image m_BossIcon;
	/// <summary>
	/// 精灵列表
	/// </summary>
	public Sprite[] m_Sp;
	/// <summary>
	/// 锁
	/// </summary>
	public GameObject m_Lock;
	/// <summary>
	/// Grey tint for locked bosses: each channel is 100/255, about 0.39, with alpha 1.
	/// </summary>
	Color m_Color = new Color (100f / 255f, 100f / 255f, 100f / 255f);

	public void SetData(int bossID , bool isPass)
	{
		string bossIcon = DataManager.MonsterDB.GetDataByNameByID<string> (bossID, "MonsterIcon");
		for (int i = 0; i < m_Sp.Length; ++i)
		{
			Sprite sp = m_Sp [i];
			if (sp.name == bossIcon && m_BossIcon.sprite.name != bossIcon)
			{
				m_BossIcon.sprite = sp;
				break;
			}
		}

		if (isPass)
		{
			m_Lock.SetActive(false);
			m_BossIcon.color = Color.white;
		}
		else
		{
			m_Lock.SetActive(true);
			m_BossIcon.color = m_Color;
		}
	}
}
