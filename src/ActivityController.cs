/*
 * Runs the activity panel. It shows one button per unclaimed gift and opens the cash, gift,
 * setting and help screens. When the gift event reports a gift as obtained, it hides that gift's
 * button.
 */
using UnityEngine;

public class ActivityController : MonoBehaviour
{
    public GameObject m_SettingPrefab;
    public GameObject m_HelpPrefab;
    public GameObject[] m_GiftBtn;

    void OnEnable()
    {
        Singleton<DelegetManager>.Instance.ObtainGift += ObtainGift;

        // GiftNumber is a bit mask in which a set bit i shows m_GiftBtn[i], so a value of 5
        // (binary 101) shows buttons 0 and 2.
        int giftNumber = Singleton<PlayerManager>.Instance.GiftNumber;
        for (int i = 0; i < m_GiftBtn.Length; i++)
        {
            int temp = 1 << i;
            if ((giftNumber & temp) > 0)
            {
                m_GiftBtn[i].SetActive(true);
            }
            else
            {
                m_GiftBtn[i].SetActive(false);
            }
        }
    }

    void OnDisable()
    {
        Singleton<DelegetManager>.Instance.ObtainGift -= ObtainGift;
    }

    public void OpenCashUI()
    {
        DelegetManager.DoOpenCashUI();
    }

    public void OpenSettingUI()
    {
        GameObject guideGO = GameObject.FindGameObjectWithTag("Guide");
        // The setting and help prefabs are created under the object tagged Guide.
        Utils.CreatePrefab(m_SettingPrefab, guideGO.transform);
    }

    public void OpenGift01UI()
    {
        DelegetManager.DoOpenGift(1);
    }

    public void OpenGift02UI()
    {
        DelegetManager.DoOpenGift(2);
    }

    public void OpenGift03UI()
    {
        DelegetManager.DoOpenGift(3);
    }

    private void ObtainGift(int giftIndex)
    {
        // Gift IDs start at 1, so gift 2 maps to m_GiftBtn[1].
        int index = giftIndex - 1;
        m_GiftBtn[index].SetActive(false);
    }

    public void OpenHelp()
    {
        GameObject guideGO = GameObject.FindGameObjectWithTag("Guide");
        Utils.CreatePrefab(m_HelpPrefab, guideGO.transform);
    }
}
