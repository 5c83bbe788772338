/*
 * Popup with the full stats of one gun: name, description, skills, stars, attack, attack rate,
 * crit, element, five buff lines and training bonuses. SetData broadcasts the gun ID to change the
 * avatar, and OnDestroy broadcasts 0 and hides tooltips. Static values come from the item and gun
 * tables by ID and live values from the owned model. When the gun is not owned only name,
 * description, skill icons and hidden stars are set. Element and buff details appear only once the
 * level reaches the gun's OpenBuffLevel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GunDetailController : MonoBehaviour
{
    public GameObject m_SkillParent;
    public GameObject m_SkillPrefab;
    public Text m_GunName;
    public Text m_GunLevel;
    public Text m_Attack;
    public Text m_Crit;
    public Text m_AttackRate;
    public Text m_ElementRate;
    public Image m_ElementIcon;
    public Sprite[] m_ElementSp;
    public GameObject m_BuffParent;
    public GameObject m_BuffPrefab;
    public Text m_BuffTips;
    public Text m_TrainAttack;
    public Text m_TrainCrit;
    public Text m_TrainElement;
    public Text m_GunDescription;
    public GameObject[] m_Stars;

    private int _GunID;
    private GunModel _Model;

    private void OnDestroy()
    {
        // Gun ID 0 resets the avatar that SetData changed.
        DelegetManager.DoChangeGunAvatar(0);
        DelegetManager.DoHideToolTips();
    }

    public void SetData(int gunID)
    {
        _GunID = gunID;
        DelegetManager.DoChangeGunAvatar(_GunID);
        m_GunName.text = DataManager.ItemDB.GetDataByNameByID<string>(_GunID, "ItemName");
        m_GunDescription.text = DataManager.ItemDB.GetDataByNameByID<string>(_GunID, "ItemDescription");
        _Model = Singleton<PlayerManager>.Instance.GetGunByID(_GunID);
        InitSkills();
        int skillCount = 0;
        if (_Model != null)
        {
            skillCount = _Model.SkillList.Count;
            InitBuffProperty();
            InitTrainProperty();
            m_GunLevel.text = _Model.CurLevel.ToString();
            InitGunProperty();
        }
        ShowStars(skillCount);
    }

    private void InitGunProperty()
    {
        m_Attack.text = Utils.FormatGold(_Model.Attack.ToString());
        m_AttackRate.text = _Model.AttackRateStr;
        // CritRate is in hundredths of a percent: 1250 gives 12.5, shown as "12.50%" by the F
        // format.
        m_Crit.text = string.Format("{0:F}%", _Model.CritRate * 0.01f);
        int openBuffLv = DataManager.GunPipeDB.GetDataByNameByID<int>(_GunID, "OpenBuffLevel");
        if (_Model.CurLevel >= openBuffLv)
        {
            if (_Model.ElementType > 0)
            {
                // ElementType is 1-based into m_ElementSp, with 0 meaning no element;
                // ElementRateValue is also in hundredths, e.g. 500 shows "5%".
                m_ElementIcon.sprite = m_ElementSp[_Model.ElementType - 1];
                m_ElementRate.text = string.Format("{0}%", _Model.ElementRateValue * 0.01f);
            }
            else
            {
                m_ElementIcon.gameObject.SetActive(false);
                m_ElementRate.text = string.Empty;
            }
        }
        else
        {
            m_ElementIcon.gameObject.SetActive(false);
            m_ElementRate.text = string.Empty;
        }
    }

    private void InitSkills()
    {
        string skillGroup = DataManager.GunPipeDB.GetDataByNameByID<string>(_GunID, "SkillGroup");
        string[] arrSkillIDs = skillGroup.Split(';');
        SkillIconCellController[] skillCtrls = Utils.GetGameObjectFromParent<SkillIconCellController>(m_SkillPrefab, m_SkillParent, arrSkillIDs.Length);
        for (int i = 0; i < arrSkillIDs.Length; i++)
        {
            int skillID = Convert.ToInt32(arrSkillIDs[i]);
            if (_Model != null)
            {
                skillCtrls[i].SetData(_GunID, skillID, _Model.CurLevel, _Model.SkillList.Contains(skillID));
            }
            else
            {
                skillCtrls[i].SetData(_GunID, skillID, 0, false);
            }
        }
    }

    /// <summary>
    /// Either lists the buffs or, below the unlock level, shows only a tip naming that level.
    /// </summary>
    private void InitBuffProperty()
    {
        int openBuffLv = DataManager.GunPipeDB.GetDataByNameByID<int>(_GunID, "OpenBuffLevel");
        if (_Model != null && _Model.CurLevel >= openBuffLv)
        {
            List<int> gbList = _Model.GunBufferList;
            int gbCount = gbList.Count;
            // Always five cells, stacked 30 units apart (the third sits at y -60); cells past the
            // model's buff list get value 0.
            EquipBuffCellController[] buffCells = Utils.GetGameObjectFromParent<EquipBuffCellController>(m_BuffPrefab, m_BuffParent, 5);
            for (int index = 0; index < 5; index++)
            {
                var cell = buffCells[index];
                cell.transform.localPosition = new Vector3(0, -30.0f * index, 0);
                if (index < gbCount)
                {
                    // Each label is doc text 23 formatted with the 1-based line number.
                    cell.SetDataNoBg(string.Format(DataManager.GetDocText(23), index + 1), gbList[index]);
                }
                else
                {
                    cell.SetDataNoBg(string.Format(DataManager.GetDocText(23), index + 1), 0);
                }
            }
        }
        else
        {
            m_BuffTips.text = string.Format(DataManager.GetDocText(31), openBuffLv);
        }
    }

    /// <summary>
    /// Fills the training totals; the element line names the gun's element and its training rate,
    /// or shows doc text 40 before the unlock level.
    /// </summary>
    private void InitTrainProperty()
    {
        if (_Model != null)
        {
            int openBuffLv = DataManager.GunPipeDB.GetDataByNameByID<int>(_GunID, "OpenBuffLevel");
            m_TrainAttack.text = string.Format(DataManager.GetDocText(32), _Model.TrainAttackSum);
            // TrainCritSum is in hundredths, e.g. 250 is shown as 2.5.
            m_TrainCrit.text = string.Format(DataManager.GetDocText(33), _Model.TrainCritSum * 0.01f);
            if (_Model.CurLevel >= openBuffLv)
            {
                string elementName = string.Empty;
                int elementRate = 0;
                // Each element type reads its own training field; an unmatched type leaves an
                // empty name and rate 0.
                switch ((BuffTypes)_Model.ElementType)
                {
                    case BuffTypes.BT_IceAttack:
                        elementName = DataManager.GetDocText(34);
                        elementRate = _Model.TrainElementIce;
                        break;
                    case BuffTypes.BT_BrunAttack:
                        elementName = DataManager.GetDocText(35);
                        elementRate = _Model.TrainElementBurn;
                        break;
                    case BuffTypes.BT_ThunderAttack:
                        elementName = DataManager.GetDocText(36);
                        elementRate = _Model.TrainElementThunder;
                        break;
                    case BuffTypes.BT_PoisonAttack:
                        elementName = DataManager.GetDocText(37);
                        elementRate = _Model.TrainElementPoision;
                        break;
                    case BuffTypes.BT_WoodAttack:
                        elementName = DataManager.GetDocText(38);
                        elementRate = _Model.TrainElementSpeed;
                        break;
                }
                m_TrainElement.text = string.Format(DataManager.GetDocText(39), elementName, elementRate * 0.01f);
            }
            else
            {
                m_TrainElement.text = DataManager.GetDocText(40);
            }
        }
        else
        {
            m_TrainAttack.text = string.Format(DataManager.GetDocText(32), 0);
            m_TrainCrit.text = string.Format(DataManager.GetDocText(33), 0);
            m_TrainElement.text = DataManager.GetDocText(40);
        }
    }

    /// <summary>
    /// Same star rule as the list row: the first skillCount stars on, the rest off.
    /// </summary>
    private void ShowStars(int skillCount)
    {
        for (int i = 0; i < m_Stars.Length; i++)
        {
            if (i < skillCount)
            {
                m_Stars[i].SetActive(true);
            }
            else
            {
                m_Stars[i].SetActive(false);
            }
        }
    }

    public void CloseUI()
    {
        Destroy(gameObject);
    }
}
