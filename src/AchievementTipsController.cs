/*
 * Pops up a banner when an achievement event arrives. It fills in the title and icon from the
 * achievement table, plays a sound, slides down and back up, and asks for an achievement refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AchievementTipsController : MonoBehaviour
{
    public Text m_AchievementTitle;
    public Image m_AchievementIcon;
    public Sprite[] m_Sp;
    public AudioClip m_AchievementClip;

    void Awake()
    {
        // The handler is subscribed from Awake until OnDestroy, so it stays attached while the
        // object is disabled.
        Singleton<DelegetManager>.Instance.TipsAchievement += ShowTips;
    }

    void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.TipsAchievement -= ShowTips;
    }

    void OnEnable()
    {
        transform.localPosition = Vector3.zero;
    }

    private void ShowTips(int achieveID)
    {
        if (achieveID > 0)
        {
            // Resetting to the origin first makes the relative tweens below start from the same
            // place each time: down 200 over 0.5 s, then back up 200 after a 2 s delay.
            transform.localPosition = Vector3.zero;
            m_AchievementTitle.text = DataManager.AchievementDB.GetDataByNameByID<string>(achieveID, "Name");

            string iconName = DataManager.AchievementDB.GetDataByNameByID<string>(achieveID, "Icon");

            for (int i = 0; i < m_Sp.Length; i++)
            {
                Sprite sp = m_Sp[i];
                if (sp.name == iconName && m_AchievementIcon.sprite.name != iconName)
                {
                    m_AchievementIcon.sprite = sp;
                    break;
                }
            }

            SingletonMonoBehaviour<AudioManager>.Instance.PlaySound(m_AchievementClip);

            transform.DOLocalMoveY(-200f, 0.5f).SetEase(Ease.Linear).SetRelative();
            transform.DOLocalMoveY(200f, 0.5f).SetEase(Ease.Linear).SetRelative().SetDelay(2f);

            DelegetManager.DoRefreshAchievementNew();
        }
    }
}
