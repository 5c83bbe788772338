/*
 * One tab in a group. A click raises ClickTabBtn with this tab's index. Every tab listens: the
 * matching one switches to the clicked sprite, height 50 and white text, and the tab that was
 * showing the clicked sprite reverts to normal, height 40 and grey text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabButtonController : MonoBehaviour
{
    public Sprite m_TabBtnClick;
    public Sprite m_TabBtnNormal;
    public Image m_BtnImage;

    public int m_TabIndex;
    public int m_TabWidth = 108;

    public Button m_Btn;
    public Text m_BtnText;

    private void Awake()
    {
        m_Btn.onClick.AddListener(() =>
            {
                BtnClick();
            });
        Singleton<DelegetManager>.Instance.ClickTabBtn += ChangeBtnImage;
    }

    private void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.ClickTabBtn -= ChangeBtnImage;
    }

    private void ChangeBtnImage(int index)
    {
        if (m_TabIndex == index)
        {
            m_BtnImage.sprite = m_TabBtnClick;
            m_BtnImage.rectTransform.sizeDelta = new Vector2(m_TabWidth, 50);
            m_BtnText.color = Color.white;
        }
        else if (m_BtnImage.sprite.name == m_TabBtnClick.name)
        {
            m_BtnImage.sprite = m_TabBtnNormal;
            m_BtnImage.rectTransform.sizeDelta = new Vector2(m_TabWidth, 40);
            m_BtnText.color = new Color(217 / 255f, 217 / 255f, 217 / 255f);
        }
    }

    private void BtnClick()
    {
        // Clicking the tab that is already selected raises no event.
        if (m_BtnImage.sprite.name != m_TabBtnClick.name)
        {
            DelegetManager.DoClickTabBtn(m_TabIndex);
        }
    }
}
