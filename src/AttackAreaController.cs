/*
 * Displays the attack range of a gun placed in a slot, driven by show and hide events. ShowArea
 * looks up the gun's AttackAreaIcon. The icon named attackArea_180 uses a single whole-area
 * object, while any other icon enables only that slot's image and swaps in the matching sprite.
 * CloseAttackArea hides everything and also runs on enable, so the panel opens with nothing shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttackAreaController : MonoBehaviour
{
    public Sprite[] m_Sp;
    public Image[] m_AttackArea;
    public GameObject m_AttackAreaEntire;

    void Awake()
    {
        Singleton<DelegetManager>.Instance.HideAttackArea += CloseAttackArea;
        Singleton<DelegetManager>.Instance.ShowAttackArea += ShowArea;
    }

    void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.HideAttackArea -= CloseAttackArea;
        Singleton<DelegetManager>.Instance.ShowAttackArea -= ShowArea;
    }

    void OnEnable()
    {
        CloseAttackArea();
    }

    private void ShowArea(int gunID, int slotIndex)
    {
        // Slots are numbered from 1, so slot 3 uses m_AttackArea[2], and a slot of 0 or below is
        // ignored.
        if (slotIndex > 0)
        {
            int index = slotIndex - 1;
            string iconName = DataManager.GunPipeDB.GetDataByNameByID<string>(gunID, "AttackAreaIcon");
            if (iconName == "attackArea_180")
            {
                CloseAttackArea();
                m_AttackAreaEntire.SetActive(true);
            }
            else
            {
                m_AttackAreaEntire.SetActive(false);
                Image areaIMG = null;
                for (int i = 0; i < m_AttackArea.Length; i++)
                {
                    if (i == index)
                    {
                        areaIMG = m_AttackArea[i];
                        m_AttackArea[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        m_AttackArea[i].gameObject.SetActive(false);
                    }
                }

                // The sprite is matched by name, and SetNativeSize resizes the image to the new
                // sprite's own pixel size.
                for (int i = 0; i < m_Sp.Length; i++)
                {
                    Sprite sp = m_Sp[i];
                    if (sp.name == iconName && areaIMG.sprite.name != iconName)
                    {
                        areaIMG.sprite = sp;
                        areaIMG.SetNativeSize();
                        break;
                    }
                }
            }
        }
    }

    private void CloseAttackArea()
    {
        m_AttackAreaEntire.SetActive(false);
        for (int i = 0; i < m_AttackArea.Length; i++)
        {
            m_AttackArea[i].gameObject.SetActive(false);
        }
    }
}
