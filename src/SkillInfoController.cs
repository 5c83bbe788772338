/*
 * Fills a skill info panel from skill table rows. SetData stores the skill ID, picks the icon
 * sprite, sets the name and description, then chooses the learned text, unlock label and mask.
 * GetSkillDescription reads _SkillID, so SetData must assign it before calling it. The description
 * is a target phrase followed by the buff's own text.
 */
using UnityEngine;
using System;
using System.Text;
using UnityEngine.UI;

public class SkillInfoController : MonoBehaviour
{
    public Text      m_SkillName;               //技能名称
    public Text      m_SkillDesc;               //技能说明
    public Image     m_SkillLogo;               //技能LOGO
    public Text      m_UnStudyText;             //是否习得技能
    public Text      m_UnlockLevel;             //解锁等级
    public GameObject m_Mask;
    private int _SkillID;
    public Sprite[] m_Sp;

    public void SetData(int gunID,int skillID, int cannonLevel, bool isStudy)
    {
        _SkillID = skillID;
        string logoStr = DataManager.SkillDB.GetDataByNameByID<string>(skillID, "SkillIcon");
        for (int i = 0; i < m_Sp.Length; i++)
        {
            Sprite s = m_Sp[i];
            // A sprite is assigned only when its name equals the table's icon name and the current
            // sprite is null or named differently; if no sprite matches, the previous icon stays.
            if (s.name== logoStr&& (m_SkillLogo.sprite == null || m_SkillLogo.sprite.name != logoStr))
            {
                m_SkillLogo.sprite = s;
                break;
            }
        }

    
        m_SkillName.text = DataManager.SkillDB.GetDataByNameByID<string>(skillID, "SkillName");
        m_SkillDesc.text = GetSkillDescription();

        //判断该技能是否已习得
        if (isStudy == true)
        {
            m_UnStudyText.text = DataManager.GetDocText(120);
            m_UnlockLevel.text = string.Empty;
            m_Mask.SetActive(false);
        }
        else
        {
            int unlockLevel = DataManager.SkillDB.GetDataByNameByID<int>(skillID, "UnLockLevel");
            m_UnStudyText.text = DataManager.GetDocText(121);

            // Reached the level but not learned yet: the level label and the mask are cleared.
            if (cannonLevel >= unlockLevel)
            {
                m_UnlockLevel.text = string.Empty;
                m_Mask.SetActive(false);
            }
            else
            {
                // Example: with unlock level 5, a cannon at level 4 shows "Lv.5" under the mask,
                // while level 5 or higher falls into the branch above.
                m_UnlockLevel.text = string.Format("Lv.{0}", unlockLevel);
                m_Mask.SetActive(true);
            }

        }

    }

    /// <summary>
    /// 获取技能描述
    /// </summary>
    private string GetSkillDescription()
    {
        StringBuilder strBuilder = new StringBuilder();
        int effectType = DataManager.SkillDB.GetDataByNameByID<int>(_SkillID, "EffectType");
        int buffID = DataManager.SkillDB.GetDataByNameByID<int>(_SkillID, "BuffID");

        //根据技能效果类型来加文字说明
        switch ((SkillEffectTypes)effectType)
        {
            case SkillEffectTypes.SET_Self:  //自身
                strBuilder.Append(DataManager.GetDocText(122));
                break;
            case SkillEffectTypes.SET_All:  //全体
                strBuilder.Append(DataManager.GetDocText(123));
                break;
            case SkillEffectTypes.SET_Cannon: //炮塔
                string gunGroups = DataManager.SkillDB.GetDataByNameByID<string>(_SkillID, "GunGroups");
                // GunGroups holds item IDs separated by ';', and Convert.ToInt32 throws on any
                // entry that is not a number, such as an empty piece left by a trailing ';'.
                string[] cannonArray = gunGroups.Split(';');
                string splitChar = DataManager.GetDocText(49);
                for (int k = 0; k < cannonArray.Length; k++)
                {
                    int cannonID = Convert.ToInt32(cannonArray[k]);
                    string cannonName = DataManager.ItemDB.GetDataByNameByID<string>(cannonID, "ItemName");
                    // Each name is followed by the separator text, and a comma goes between names
                    // but not after the last, so IDs "3;7" give name3 + separator + "," + name7 +
                    // separator.
                    strBuilder.Append(cannonName).Append(splitChar);

                    if (k != cannonArray.Length - 1)
                        strBuilder.Append(",");
                }
                break;           
        }

        // The buff text is appended for every effect type; a type not listed in the switch gets no
        // target phrase before it.
        Buffer buffInfo = new Buffer(buffID);
        strBuilder.Append(buffInfo.GetBuffDescript());
        return strBuilder.ToString();
    }
}
