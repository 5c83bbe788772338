/*
 * Settings panel with on/off toggles for music and sound, a data wipe, a game reset and a language
 * switch. On enable it sends DoCloseBattle and sets each toggle's knob and label from the volume
 * stored in PlayerManager; any positive volume counts as on. Each toggle handler plays a click,
 * sets the volume to exactly 0 or 1 in both PlayerManager and AudioManager, and moves the knob to
 * x = 25 for on or -25 for off. The reset and language actions set
 * GlobalVariableManager.m_ResetGame and then load build scene 3.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingOptionController : MonoBehaviour
{
    public RectTransform m_MusicBar;

    public Text m_MusicText;

    public RectTransform m_SoundBar;

    public Text m_SoundText;

    public AudioClip m_BtnClickClip;

    void OnEnable()
    {
        DelegetManager.DoCloseBattle();
        if (Singleton<PlayerManager>.Instance.MusicVolume > 0f)
        {
            OpenMusic();
        }
        else
        {
            CloseMusic();
        }

        if (Singleton<PlayerManager>.Instance.SoundVolume > 0f)
        {
            OpenSound();
        }
        else
        {
            CloseSound();
        }
    }

    void OnDestroy()
    {
    }

    public void OnMusicValueChange()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySound(m_BtnClickClip);
        // Only an exact 0 counts as off, so a stored volume of 0.4 reads as on and the next tap
        // sets it to 0.
        if (Singleton<PlayerManager>.Instance.MusicVolume == 0f)
        {
            Singleton<PlayerManager>.Instance.MusicVolume = 1f;
            SingletonMonoBehaviour<AudioManager>.Instance.ChangeMusicVolume(1f);
            OpenMusic();
        }
        else
        {
            Singleton<PlayerManager>.Instance.MusicVolume = 0f;
            SingletonMonoBehaviour<AudioManager>.Instance.ChangeMusicVolume(0f);
            CloseMusic();
        }
    }

    public void OnSoundValueChange()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySound(m_BtnClickClip);
        if (Singleton<PlayerManager>.Instance.SoundVolume == 0f)
        {
            Singleton<PlayerManager>.Instance.SoundVolume = 1f;
            SingletonMonoBehaviour<AudioManager>.Instance.ChangeSoundVolume(1f);
            OpenSound();
        }
        else
        {
            Singleton<PlayerManager>.Instance.SoundVolume = 0f;
            SingletonMonoBehaviour<AudioManager>.Instance.ChangeSoundVolume(0f);
            CloseSound();
        }
    }

    private void OpenMusic()
    {
        // The on state uses doc text 125, and the off state uses doc text 30 with the knob at -25.
        m_MusicBar.anchoredPosition = new Vector2(25, 0);
        m_MusicText.text = DataManager.GetDocText(125);
    }

    private void CloseMusic()
    {
        m_MusicBar.anchoredPosition = new Vector2(-25, 0);
        m_MusicText.text = DataManager.GetDocText(30);
    }

    private void OpenSound()
    {
        m_SoundBar.anchoredPosition = new Vector2(25, 0);
        m_SoundText.text = DataManager.GetDocText(125);
    }

    private void CloseSound()
    {
        m_SoundBar.anchoredPosition = new Vector2(-25, 0);
        m_SoundText.text = DataManager.GetDocText(30);
    }

    public void CloseUI()
    {
        Destroy(gameObject);
    }

    public void ClearPlayerData()
    {
        // DeleteAll removes every PlayerPrefs key, and Save writes the change to disk at once.
        // Values already loaded into PlayerManager are not touched here.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    public void RestartPlayerData()
    {
        // A reset is offered only after wave 100201 has been passed. Otherwise a single-button
        // message appears and nothing changes.
        if (Singleton<PlayerManager>.Instance.PassWave(100201))
        {
            MessageBox.Show(DataManager.GetDocText(171), null, () =>
                {
                    // The reset flag is set before the scene loads, so it is already in place when
                    // scene 3 starts.
                    Singleton<GlobalVariableManager>.Instance.m_ResetGame = true;
                    SceneManager.LoadScene(3);
                });
        }
        else
        {
            MessageBox.ShowSingle(DataManager.GetDocText(170));
        }
    }

    public void ChangeChinese()
    {
        // Choosing the current language only shows a message. Any other choice stores the language
        // and reloads scene 3 with the reset flag set.
        if (Singleton<PlayerManager>.Instance.Language == (int)Languages.LT_CN)
        {
            MessageBox.ShowSingle(DataManager.GetDocText(172));
        }
        else
        {
            Singleton<GlobalVariableManager>.Instance.m_ResetGame = true;
            Singleton<PlayerManager>.Instance.Language = (int)Languages.LT_CN;
            SceneManager.LoadScene(3);
        }
    }

    public void ChangeEnglish()
    {
        if (Singleton<PlayerManager>.Instance.Language == (int)Languages.LT_EN)
        {
            MessageBox.ShowSingle(DataManager.GetDocText(173));
        }
        else
        {
            Singleton<GlobalVariableManager>.Instance.m_ResetGame = true;
            Singleton<PlayerManager>.Instance.Language = (int)Languages.LT_EN;
            SceneManager.LoadScene(3);
        }
    }
}
