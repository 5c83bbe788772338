/*
 * Shows one gun row in a gun list: name, icon, level, attack, skill icons, stars and either a
 * level-up button with its gold cost or a study button. SetData loads static table data by gun ID
 * and the player's owned model, which is null when the gun is not owned, then InitSkills,
 * CheckStudySkill and ShowStars fill the view. While the row is enabled it listens for gold
 * changes, to enable or disable the level-up button, and for finished skill studies. LevelUp
 * spends gold, saves the model, counts achievements and broadcasts refresh events, and
 * StudySkillDone can rebind the row to a new gun ID.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GunCellController : MonoBehaviour
{
    public GameObject m_NewSign;
    public GameObject m_GunDetailPrefab;
    public GameObject m_StudySkillPrefab;
    public GameObject m_SkillParent;
    public GameObject m_SkillPrefab;
    public ButtonController m_LevelUpBtn;
    public Text m_LevelUpGold;
    public Text m_LevelUpAdddps;
    public GameObject m_StudyBtn;
    public Image m_GunIcon;
    public Sprite[] m_Sp;
    public Text m_GunName;
    public Text m_GunLevel;
    public Text m_Attack;
    public GameObject[] m_Stars;
    public FrameAnimation m_LvEffect;
    public GameObject m_UnlockBuffPrefab;

    /// <summary>
    /// Null when the player does not own the gun with _GunID; most methods check it before reading.
    /// </summary>
    private GunModel _Model;
    private int _GunID;
    /// <summary>
    /// Skill whose UnLockLevel equals the current level, as found by CheckStudySkill; 0 means none,
    /// and it is reset to 0 only in SetData.
    /// </summary>
    private int _StudySkillID;

    /// <summary>
    /// Subscriptions are paired with OnDisable, so a hidden row does not react to gold or study
    /// events.
    /// </summary>
    private void OnEnable()
    {
        Singleton<DelegetManager>.Instance.StudySkill += StudySkillDone;
        Singleton<DelegetManager>.Instance.GoldUpdate += CheckLevelUp;
    }

    private void OnDisable()
    {
        Singleton<DelegetManager>.Instance.StudySkill -= StudySkillDone;
        Singleton<DelegetManager>.Instance.GoldUpdate -= CheckLevelUp;
    }

    /// <summary>
    /// Can run again on the same row: StudySkillDone calls it with a new gun ID.
    /// </summary>
    public void SetData(int gunID)
    {
        _StudySkillID = 0;
        _GunID = gunID;
        // The new sign is hidden first and shown again below only for an owned gun at level 1.
        m_NewSign.SetActive(false);
        m_GunName.text = DataManager.ItemDB.GetDataByNameByID<string>(_GunID, "ItemName");
        var fullIcon = DataManager.ItemDB.GetDataByNameByID<string>(_GunID, "ItemFullIcon");
        for (int index = 0; index < m_Sp.Length; index++)
        {
            var sprite = m_Sp[index];
            // The icon is picked by matching a sprite name to ItemFullIcon; the second test skips
            // reassigning and resizing when the icon already shows it, and if no sprite matches
            // the previous icon stays.
            if (sprite.name == fullIcon && m_GunIcon.sprite.name != fullIcon)
            {
                m_GunIcon.sprite = sprite;
                m_GunIcon.SetNativeSize();
                break;
            }
        }
        // When this is null, the level, attack and button widgets keep whatever they showed
        // before, and every star is hidden because skillCount stays 0.
        _Model = Singleton<PlayerManager>.Instance.GetGunByID(_GunID);
        InitSkills();
        int skillCount = 0;
        if (_Model != null)
        {
            m_GunLevel.text = _Model.CurLevel.ToString();
            m_Attack.text = Utils.FormatGold(_Model.Attack.ToString());
            CheckStudySkill();
            skillCount = _Model.SkillList.Count;
            if (_Model.CurLevel == 1)
            {
                m_NewSign.SetActive(true);
            }
        }
        ShowStars(skillCount);
    }

    /// <summary>
    /// Builds one skill icon per entry of the gun's SkillGroup column.
    /// </summary>
    private void InitSkills()
    {
        string skillGroup = DataManager.GunPipeDB.GetDataByNameByID<string>(_GunID, "SkillGroup");
        // SkillGroup is a ';' separated list of skill IDs, e.g. "101;102;103" gives three cells;
        // every entry must parse as an integer for Convert.ToInt32 below.
        string[] arrSkillIDs = skillGroup.Split(';');
        SkillIconCellController[] skillCtrls = Utils.GetGameObjectFromParent<SkillIconCellController>(m_SkillPrefab, m_SkillParent, arrSkillIDs.Length);
        for (int i = 0; i < arrSkillIDs.Length; i++)
        {
            int skillID = Convert.ToInt32(arrSkillIDs[i]);
            if (_Model != null)
            {
                // Owned guns pass their level and whether the skill is learned; unowned guns get
                // level 0 and not learned.
                skillCtrls[i].SetData(_GunID, skillID, _Model.CurLevel, _Model.SkillList.Contains(skillID));
            }
            else
            {
                skillCtrls[i].SetData(_GunID, skillID, 0, false);
            }
        }
    }

    /// <summary>
    /// Decides which button the row shows: study when a skill unlocks at exactly the current level
    /// and is not yet learned, otherwise level-up with its cost.
    /// </summary>
    private void CheckStudySkill()
    {
        if (_Model != null)
        {
            // 是否观摩技能
            string skillGroup = DataManager.GunPipeDB.GetDataByNameByID<string>(_Model.ID, "SkillGroup");
            string[] arrSkillIDs = skillGroup.Split(';');
            for (int i = 0; i < arrSkillIDs.Length; i++)
            {
                int skillID = Convert.ToInt32(arrSkillIDs[i]);
                int unLockLv = DataManager.SkillDB.GetDataByNameByID<int>(skillID, "UnLockLevel");
                // Only an exact level match counts: with unlock levels 10 and 20 for skills 101
                // and 102, level 10 picks 101 and level 11 picks nothing.
                if (unLockLv == _Model.CurLevel)
                {
                    _StudySkillID = skillID;
                    break;
                }
            }

            // Once the matching skill is in SkillList, the level-up button returns even though the
            // level has not changed.
            if (_StudySkillID > 0 && !_Model.SkillList.Contains(_StudySkillID))
            {
                // 观摩学习技能
                m_LevelUpBtn.gameObject.SetActive(false);
                m_StudyBtn.SetActive(true);
            }
            else
            {
                m_LevelUpBtn.gameObject.SetActive(true);
                m_StudyBtn.SetActive(false);
                int quality = DataManager.ItemDB.GetDataByNameByID<int>(_Model.ID, "Quality");
                // The cost column depends on quality, e.g. quality 3 reads column "CannonGold3",
                // in the row keyed by the current level.
                var goldKey = string.Format("CannonGold{0}", quality);
                var costGold = DataManager.CannonLevelDB.GetDataByNameByID<int>(_Model.CurLevel, goldKey);
                m_LevelUpGold.text = Utils.FormatGold(costGold.ToString());
                // The added-attack label shows the model's BaseAttack.
                m_LevelUpAdddps.text = Utils.FormatGold(_Model.BaseAttack.ToString());
                // The same affordability check is repeated by CheckLevelUp on every gold change.
                if (Singleton<PlayerManager>.Instance.HasEnoughGold(costGold))
                {
                    m_LevelUpBtn.BtnEnable();
                }
                else
                {
                    m_LevelUpBtn.BtnDisable();
                }
            }
        }
    }

    /// <summary>
    /// Uses the same cost lookup as CheckStudySkill, keyed by current level and quality, so both
    /// must change together.
    /// </summary>
    private void CheckLevelUp()
    {
        // Runs on every gold change; skipped for a gun the player does not own and while the
        // study button is showing, since the cost only matters for the level-up button.
        if (_Model != null && m_LevelUpBtn.gameObject.activeInHierarchy)
        {
            int quality = DataManager.ItemDB.GetDataByNameByID<int>(_Model.ID, "Quality");
            var goldKey = string.Format("CannonGold{0}", quality);
            var costGold = DataManager.CannonLevelDB.GetDataByNameByID<int>(_Model.CurLevel, goldKey);
            if (Singleton<PlayerManager>.Instance.HasEnoughGold(costGold))
            {
                m_LevelUpBtn.BtnEnable();
            }
            else
            {
                m_LevelUpBtn.BtnDisable();
            }
        }
    }

    /// <summary>
    /// Turns on the first skillCount stars and the rest off; a count above the array length simply
    /// turns all of them on.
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

    /// <summary>
    /// Level-up button handler; does nothing when the gun is not owned or already at the maximum
    /// level.
    /// </summary>
    public void LevelUp()
    {
        if (_Model != null)
        {
            int currLv = _Model.CurLevel;
            // The maximum level is the row count of CannonLevelDB, e.g. with 100 rows a level 100
            // gun is ignored without any message.
            int maxLv = DataManager.CannonLevelDB.GetDataCount();
            if (currLv < maxLv)
            {
                int quality = DataManager.ItemDB.GetDataByNameByID<int>(_Model.ID, "Quality");
                var goldKey = string.Format("CannonGold{0}", quality);
                // The cost is read for the level before the upgrade, matching what the button
                // displayed.
                var costGold = DataManager.CannonLevelDB.GetDataByNameByID<int>(currLv, goldKey);
                if (Singleton<PlayerManager>.Instance.HasEnoughGold(costGold))
                {
                    // Gold is deducted and the model levelled before it is saved, so the saved
                    // data holds the new level.
                    Singleton<PlayerManager>.Instance.CostGold(costGold);
                    _Model.LevelUp();
                    Singleton<PlayerManager>.Instance.SaveGunPackageList(_Model);

                    // 刷新
                    Singleton<PlayerManager>.Instance.AddCondition(AchieveCompleteTypes.AT_LevelUp);
                    Singleton<PlayerManager>.Instance.AddTodayCondation(AchieveCompleteTypes.AT_LevelUp);
                    // Re-runs CheckStudySkill, so reaching a skill's unlock level swaps the
                    // level-up button for the study button.
                    LevelUpRefresh();
                    // A slot index above 0 means the gun is equipped in a formation slot, so that
                    // slot's gun and the total attack are refreshed.
                    if (_Model.SlotIndex > 0)
                    {
                        DelegetManager.DoRefreshGunBySlotIndex(_Model.SlotIndex);
                        DelegetManager.DoSumAttackUpdate();
                    }
                    m_LvEffect.PlayOnce();
                    // Reaching exactly OpenBuffLevel opens the buff unlock popup; this needs an
                    // active object tagged SubWindow to parent it.
                    if (_Model.CurLevel == DataManager.GunPipeDB.GetDataByNameByID<int>(_Model.ID, "OpenBuffLevel"))
                    {
                        GameObject subWindow = GameObject.FindGameObjectWithTag("SubWindow");
                        GameObject gunUnlockBuff = Utils.CreatePrefab(m_UnlockBuffPrefab, subWindow.transform);

                        GunUnlockBuffController ctrl = gunUnlockBuff.GetComponent<GunUnlockBuffController>();
                        ctrl.SetData(_Model.ID);
                    }
                    m_NewSign.SetActive(false);
                    DelegetManager.DoGunLevelUp(_Model.CurLevel);
                    DelegetManager.DoRefreshGunNew();
                }
                else
                {
                    // Not enough gold: an alert built from doc text 100004 with the formatted cost
                    // is sent instead.
                    string shopAlert = String.Format(DataManager.GetDocText(100004), Utils.FormatGold(costGold.ToString()));
                    DelegetManager.DoShowShopAlert(shopAlert);
                }
            }
        }
    }

    /// <summary>
    /// Opens the study popup for the skill found by CheckStudySkill; its completion comes back
    /// through the StudySkill event to StudySkillDone.
    /// </summary>
    public void OpenStudySkill()
    {
        if (_StudySkillID > 0 && _Model != null)
        {
            GameObject subWindow = GameObject.FindGameObjectWithTag("SubWindow");
            GameObject studySkill = Utils.CreatePrefab(m_StudySkillPrefab, subWindow.transform);

            StudySkillController ctrl = studySkill.GetComponent<StudySkillController>();
            ctrl.SetData(_GunID, _StudySkillID);
        }
    }

    private void LevelUpRefresh()
    {
        CheckStudySkill();
        m_GunLevel.text = _Model.CurLevel.ToString();
        m_Attack.text = Utils.FormatGold(_Model.Attack.ToString());
    }

    /// <summary>
    /// Studying a skill may turn the gun into another gun ID; the row then follows the new ID and
    /// reloads its model, name, icon and skills before refreshing.
    /// </summary>
    private void StudySkillDone(int gunID, int skillID, int newGunID)
    {
        // The event reaches every enabled row; only the row showing gunID reacts.
        if (_GunID == gunID)
        {
            if (_GunID != newGunID)
            {
                // SetData resets _StudySkillID and reloads model, name, icon and skills for the
                // new ID before the button is re-evaluated below.
                SetData(newGunID);
            }
            CheckStudySkill();
            m_Attack.text = Utils.FormatGold(_Model.Attack.ToString());
            ShowStars(_Model.SkillList.Count);
        }
    }

    /// <summary>
    /// Opens the detail popup under SubWindow; it works for unowned guns as well.
    /// </summary>
    public void OpenDetail()
    {
        GameObject subWindow = GameObject.FindGameObjectWithTag("SubWindow");
        GameObject gunDetail = Utils.CreatePrefab(m_GunDetailPrefab, subWindow.transform);

        GunDetailController ctrl = gunDetail.GetComponent<GunDetailController>();
        ctrl.SetData(_GunID);
    }
}
