/*
 * Wraps a UI Button so other scripts can enable or disable it, set its label and receive clicks
 * through the ButtonClick delegate. Enabling and disabling either swap the Image sprite and toggle
 * interactable, or, when no sprite is set for that state, show or hide the whole object. Each
 * pointer click plays the sound clip, calls ButtonClick only while the button is interactable, and
 * plays a short scale pulse. The Button and Image lookups are cached on first use.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonController : MonoBehaviour, IPointerClickHandler
{
    public delegate void OnButtonClick();

    public AudioClip m_SoundEffectClip;
    public Sprite m_BtnEnableSp;
    public Sprite m_BtnDisableSp;
    public float m_EndScaleValue = 1.2f;

    public OnButtonClick ButtonClick;

    private Text _BtnContent;
    private Image _BtnImage;
    private Button _Btn;
    private Tweener _Tween;
    #region private functions
    private void GetBtnImage()
    {
        if (_BtnImage == null)
        {
            _BtnImage = gameObject.GetComponent<Image>();
        }
    }

    private void GetBtn()
    {
        if (_Btn == null)
        {
            _Btn = gameObject.GetComponent<Button>();
        }
    }
    #endregion

    #region public functions
    /// <summary>
    /// Without an enable sprite the object is shown with SetActive. With one, the sprite is swapped
    /// only if the current sprite matches the disable sprite by name.
    /// </summary>
    public void BtnEnable()
    {
        if (m_BtnEnableSp == null)
        {
            gameObject.SetActive(true);
        }
        else
        {
            GetBtn();
            GetBtnImage();

            if (_BtnImage.sprite.name == m_BtnDisableSp.name)
            {
                _BtnImage.sprite = m_BtnEnableSp;
            }

            _Btn.interactable = true;
        }
    }

    public void BtnDisable()
    {
        if (m_BtnDisableSp == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            GetBtn();
            GetBtnImage();

            if (_BtnImage.sprite.name == m_BtnEnableSp.name)
            {
                _BtnImage.sprite = m_BtnDisableSp;
            }

            _Btn.interactable = false;
        }
    }

    public void Content(string msg)
    {
        if (_BtnContent == null)
        {
            _BtnContent = gameObject.GetComponentInChildren<Text>();
        }

        _BtnContent.text = msg;
    }
    #endregion

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        // The sound plays on every click, including clicks on a button that is not interactable.
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySound(m_SoundEffectClip);

        if (ButtonClick != null)
        {
            GetBtn();

            if (_Btn.interactable)
            {
                ButtonClick();
            }
        }

        // 特效效果
        if (m_EndScaleValue > 0)
        {
            GetBtn();

            if (_Btn.IsInteractable())
            {
                GetBtnImage();

                // Completing the running pulse first snaps the scale back to where it began, since
                // a two-loop yoyo ends at its start. Without this, a new pulse could start from an
                // enlarged scale and leave the button enlarged.
                if (_Tween != null)
                {
                    _Tween.Complete();
                }

                // Scales to m_EndScaleValue over 0.1 s and back again. For example, from a scale
                // of 1 it goes to 1.2 and back to 1 in 0.2 s in total.
                _Tween = _BtnImage.transform.DOScale(m_EndScaleValue, 0.1f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear);
            }
        }
    }
}
