/*
 * Shows one skill of a gun as an icon with a lock, a level requirement and a hover tooltip.
 * SetData fills it from the skill table. The cell stays subscribed to the StudySkill event while
 * it exists. When that event names this cell's gun and skill, the cell unlocks, playing the lock
 * effect if one is assigned. The event also carries a new gun ID, which cells bound to the old gun
 * adopt so that later events still match them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillIconCellController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Text m_Cost;
    public Image m_SkillLogo;
    public GameObject m_SkillLock;
    public FrameAnimation m_LockEffect;

    public Sprite[] m_Sp;

    private int _UnlockLevel;

    private int _SkillID;
    private int _GunID;
    private string _SkillDescription = string.Empty;
    private string _SkillName = string.Empty;

    private void Awake()
    {
        // The handler is removed in OnDestroy, so the DelegetManager singleton never calls into a
        // destroyed cell.
        Singleton<DelegetManager>.Instance.StudySkill += RefreshUI;
    }

    private void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.StudySkill -= RefreshUI;
    }

    public void SetData(int gunID, int skillID, int cannonLevel, bool studyFlag)
    {
        // A skillID of zero or below leaves the whole cell unchanged, including the stored gun and
        // skill IDs.
        if (skillID > 0)
        {
            _GunID = gunID;
            _SkillID = skillID;
            _SkillName = DataManager.SkillDB.GetDataByNameByID<string>(skillID, "SkillName");
            _SkillDescription = DataManager.SkillDB.GetDataByNameByID<string>(skillID, "SkillDescription");
            string colorIconName = DataManager.SkillDB.GetDataByNameByID<string>(skillID, "SkillIcon");
            for (int i = 0; i < m_Sp.Length; i++)
            {
                Sprite sp = m_Sp[i];
                // Unlike the other icon lookups, this one allows an empty logo sprite before
                // comparing names.
                if (sp.name == colorIconName &&
                    (m_SkillLogo.sprite == null || m_SkillLogo.sprite.name != colorIconName))
                {
                    m_SkillLogo.sprite = sp;
                    break;
                }
            }

            int unlockLevel = DataManager.SkillDB.GetDataByNameByID<int>(skillID, "UnLockLevel");
            // studyFlag true means the skill is already learned, so the level text is cleared and
            // the lock is hidden. Otherwise the unlock level is shown; for example UnLockLevel 5
            // shows "lv.5".
            if (studyFlag)
            {
                m_Cost.text = string.Empty;
                m_SkillLock.SetActive(false);
            }
            else
            {
                m_Cost.text = string.Format("lv.{0}", unlockLevel);
                m_SkillLock.SetActive(true);
            }
        }
    }

    private void RefreshUI(int gunID, int skillID, int newGunID)
    {
        if (_SkillID == skillID && _GunID == gunID)
        {
            m_Cost.text = string.Empty;
            if (m_LockEffect != null)
            {
                m_LockEffect.PlayOnce();
                // With an effect assigned, the lock is hidden 0.7 s after the effect starts.
                // Without one, it is hidden at once.
                StartCoroutine(Utils.DelayFunction(0.7f, () =>
                    {
                        m_SkillLock.SetActive(false);
                    }));
            }
            else
            {
                m_SkillLock.SetActive(false);
            }
        }
        // This runs after the match check and applies to every cell of that gun, not only the
        // learned skill. For the event (7, s, 9), the cell for skill s unlocks, and then all cells
        // of gun 7 rebind to gun 9.
        if (_GunID == gunID)
        {
            _GunID = newGunID;
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // The tooltip appears at the pointer's screen position using the current logo, name and
        // description, and OnPointerExit hides it.
        Vector2 pos = new Vector2(eventData.position.x, eventData.position.y);
        DelegetManager.DoShowToolTips(m_SkillLogo.sprite, _SkillName, _SkillDescription, pos);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        DelegetManager.DoHideToolTips();
    }
}
