/*
 * Controls one message-box instance. SetMessage shows the left and right buttons, SetSingleMessage
 * shows only the center one, and each button runs its stored callback, if set, before destroying
 * the box. An empty or null button label clears the text and shows the matching icon instead. An
 * empty title or message leaves the prefab's existing text in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxController : MonoBehaviour
{
    public Text m_Title;
    public Text m_Content;
    public Button m_RightBtn;
    public Button m_LeftBtn;
    public GameObject m_RightIcon;
    public GameObject m_LeftIcon;

    public Button m_CenterBtn;
    public Button m_CloseBtn;
    public Text m_CenterText;
    public GameObject m_CenterIcon;

    public Text m_RightText;
    public Text m_LeftText;
    public Transform m_MessageBorder;
    public MessageBox.OnLeftCallback onLeft;
    public MessageBox.OnRightCallback onRight;
    public MessageBox.OnCenterCallback onCenter;

    void Awake()
    {
        // The border is collapsed to zero scale when the box is created.
        m_MessageBorder.localScale = Vector3.zero;
    }

    void OnEnable()
    {
        // Listeners are added in OnEnable and not removed, so disabling and re-enabling would
        // register each handler a second time.
        m_RightBtn.onClick.AddListener(() => {
            if (onRight != null)
            {
                // The callback runs before CloseUI, so it can open another box or change game
                // state while this one still exists.
                onRight();
            }

            CloseUI();
        });

        m_LeftBtn.onClick.AddListener(() => {
            if (onLeft != null)
            {
                onLeft();
            }

            CloseUI();
        });

        // The close button skips every callback and only destroys the box.
        m_CloseBtn.onClick.AddListener(() =>
        {
            CloseUI();
        });

        m_CenterBtn.onClick.AddListener(() => {
            if (onCenter != null)
            {
                onCenter();
            }

            CloseUI();
        });
    }

    public void SetMessage(string title, string message, string left, string right, bool showCloseBtn)
    {
        m_CloseBtn.gameObject.SetActive(showCloseBtn);
        m_CenterBtn.gameObject.SetActive(false);
        m_RightBtn.gameObject.SetActive(true);
        m_LeftBtn.gameObject.SetActive(true);

        if (!string.IsNullOrEmpty(title))
        {
            m_Title.text = title;
        }

        // A non-empty label shows the text and hides the icon; an empty one does the reverse.
        if (!string.IsNullOrEmpty(right))
        {
            m_RightText.text = right;
            m_RightIcon.SetActive(false);
        }
        else
        {
            m_RightText.text = string.Empty;
            m_RightIcon.SetActive(true);
        }

        if (!string.IsNullOrEmpty(left))
        {
            m_LeftText.text = left;
            m_LeftIcon.SetActive(false);
        }
        else
        {
            m_LeftText.text = string.Empty;
            m_LeftIcon.SetActive(true);
        }

        // An empty message keeps the prefab's default content text.
        if (!string.IsNullOrEmpty(message))
        {
            m_Content.text = message;
        }
    }

    public void SetSingleMessage(string title, string message, string center, bool showCloseBtn)
    {
        m_CloseBtn.gameObject.SetActive(showCloseBtn);
        m_CenterBtn.gameObject.SetActive(true);
        m_RightBtn.gameObject.SetActive(false);
        m_LeftBtn.gameObject.SetActive(false);

        if (!string.IsNullOrEmpty(title))
        {
            m_Title.text = title;
        }

        if (!string.IsNullOrEmpty(center))
        {
            m_CenterText.text = center;
            m_CenterIcon.SetActive(false);
        }
        else
        {
            m_CenterIcon.SetActive(true);
            m_CenterText.text = string.Empty;
        }

        if (!string.IsNullOrEmpty(message))
        {
            m_Content.text = message;
        }
    }

    public void CloseUI()
    {
        Destroy(this.gameObject);
    }
}
