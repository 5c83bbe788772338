/*
 * One row in the formation screen's gun list, with icon, name, level, attack, skills, stars and a
 * change button. Rows and slots coordinate through DelegetManager events. Pressing a row's button
 * broadcasts ChoiceGun, which relabels that row with doc text 28 and disables every other row.
 * Pressing it again clears slot arrows and broadcasts HiddenButton(false), which restores every
 * row except guns listed in m_DestroyGun. Handlers are registered in Awake and removed in
 * OnDestroy, so rows receive events even while inactive.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GunFormationCellController : MonoBehaviour
{
    public GameObject m_BG;
    public GameObject m_BG1;
    public GameObject m_SkillParent;
    public GameObject m_SkillPrefab;
    public ButtonController m_ChangeBtn;
    public Image m_GunIcon;
    public Sprite[] m_Sp;
    public Text m_GunName;
    public Text m_GunLevel;
    public Text m_Attack;
    public GameObject[] m_Stars;

    private GunModel _Model;
    private int _GunID;
    private int _StudySkillID;
    /// <summary>
    /// True after this row started a choice, so the next press cancels it instead of choosing
    /// again; reset in HandlerHiddenButton(false).
    /// </summary>
    private bool _CloseArrow;

    private void Awake()
    {
        Singleton<DelegetManager>.Instance.ChoiceGun += HandlerChoiceGun;
        Singleton<DelegetManager>.Instance.HiddenButton += HandlerHiddenButton;
    }

    private void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.ChoiceGun -= HandlerChoiceGun;
        Singleton<DelegetManager>.Instance.HiddenButton -= HandlerHiddenButton;
    }

    public void SetData(int gunID)
    {
        _StudySkillID = 0;
        _GunID = gunID;
        m_GunName.text = DataManager.ItemDB.GetDataByNameByID<string>(_GunID, "ItemName");
        var fullIcon = DataManager.ItemDB.GetDataByNameByID<string>(_GunID, "ItemFullIcon");
        for (int index = 0; index < m_Sp.Length; index++)
        {
            var sprite = m_Sp[index];
            if (sprite.name == fullIcon && m_GunIcon.sprite.name != fullIcon)
            {
                m_GunIcon.sprite = sprite;
                m_GunIcon.SetNativeSize();
                break;
            }
        }
        // m_BG1 is the default background, swapped for m_BG below when the gun is equipped in a
        // slot.
        m_BG.SetActive(false);
        m_BG1.SetActive(true);
        _Model = Singleton<PlayerManager>.Instance.GetGunByID(_GunID);
        InitSkills();
        if (_Model != null)
        {
            m_GunLevel.text = _Model.CurLevel.ToString();
            m_Attack.text = Utils.FormatGold(_Model.Attack.ToString());
            ShowStars(_Model.SkillList.Count);
            if (_Model.SlotIndex > 0)
            {
                m_BG.SetActive(true);
                m_BG1.SetActive(false);
            }
        }
        m_ChangeBtn.Content(DataManager.GetDocText(29));
        // Guns in m_DestroyGun cannot be chosen, so their button is disabled from the start.
        if (Singleton<GlobalVariableManager>.Instance.m_DestroyGun.Contains(_GunID))
        {
            m_ChangeBtn.BtnDisable();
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

    /// <summary>
    /// First press picks this gun for the slots; the second cancels the choice for every row and
    /// slot.
    /// </summary>
    public void UploadGun()
    {
        if (_CloseArrow)
        {
            DelegetManager.DoClearGunSlotArrow();
            DelegetManager.DoHiddenButton(false);
        }
        else
        {
            DelegetManager.DoChoiceGun(_GunID);
            _CloseArrow = true;
        }
    }

    /// <summary>
    /// Only the chosen row keeps an active button, relabelled as the cancel action.
    /// </summary>
    private void HandlerChoiceGun(int gunID)
    {
        if (gunID == _GunID)
        {
            m_ChangeBtn.Content(DataManager.GetDocText(28));
        }
        else
        {
            m_ChangeBtn.BtnDisable();
        }
    }

    /// <summary>
    /// True disables every row; false restores the choose label and button on every row except guns
    /// in m_DestroyGun, and only those restored rows clear _CloseArrow.
    /// </summary>
    private void HandlerHiddenButton(bool flag)
    {
        if (flag)
        {
            m_ChangeBtn.BtnDisable();
        }
        else
        {
            if (Singleton<GlobalVariableManager>.Instance.m_DestroyGun.Contains(_GunID))
            {
                m_ChangeBtn.BtnDisable();
            }
            else
            {
                m_ChangeBtn.Content(DataManager.GetDocText(29));
                m_ChangeBtn.BtnEnable();
                _CloseArrow = false;
            }
        }
    }
}
