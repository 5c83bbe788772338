/*
 * Popup that announces a gun with its icon and name while a white overlay fades out. SetReplayGun
 * hides the centre button and keeps the left and right ones, while SetAutoGun shows only the
 * centre one; each sets its own question text. ReplayGun opens the gun formation screen and closes
 * the popup, and CloseUI only closes it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GunCongratulationController : MonoBehaviour
{
    public Image m_WhiteEffect;
    public Transform m_Light;
    public GameObject m_LeftBtn;
    public GameObject m_RightBtn;
    public GameObject m_CenterBtn;
    public Image m_GunLogo;
    public Text m_Question;
    public Text m_GunName;
    public Sprite[] m_Sp;

    public void SetReplayGun(int gunID)
    {
        m_CenterBtn.SetActive(false);
        SetGunLogo(gunID);
        m_Question.text = DataManager.GetDocText(26);
        // Tweens the overlay's alpha to 0 at a constant rate over 2 seconds.
        m_WhiteEffect.DOFade(0, 2f).SetEase(Ease.Linear);
    }

    public void SetAutoGun(int gunID)
    {
        m_LeftBtn.SetActive(false);
        m_RightBtn.SetActive(false);
        SetGunLogo(gunID);
        m_Question.text = DataManager.GetDocText(27);
        m_WhiteEffect.DOFade(0, 2f).SetEase(Ease.Linear);
    }

    private void SetGunLogo(int gunID)
    {
        var fullIcon = DataManager.ItemDB.GetDataByNameByID<string>(gunID, "ItemFullIcon");
        for (int index = 0; index < m_Sp.Length; index++)
        {
            var sprite = m_Sp[index];
            // Reassigns only when a sprite named like ItemFullIcon exists and the logo does not
            // already show it; otherwise the old logo stays.
            if (sprite.name == fullIcon && m_GunLogo.sprite.name != fullIcon)
            {
                m_GunLogo.sprite = sprite;
                m_GunLogo.SetNativeSize();
                break;
            }
        }
        m_GunName.text = DataManager.ItemDB.GetDataByNameByID<string>(gunID, "ItemName");
    }

    public void ReplayGun()
    {
        // 打开枪支界面
        DelegetManager.DoOpenGunFormation();
        Destroy(gameObject);
    }

    public void CloseUI()
    {
        Destroy(gameObject);
    }
}
