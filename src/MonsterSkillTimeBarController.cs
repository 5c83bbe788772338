/*
 * Runs a monster's skill countdown bar. SetData reads the skill time from MonsterSkillDB. If that
 * time is positive, Update drains the slider from 1 to 0 over that many seconds and then fires
 * DoMonsterSkillAttack for the monster index. If it is zero or less, the bar hides and the attack
 * fires at once. A skill with a cancel group draws a random number, stores it in
 * GlobalVariableManager.m_MonsterSkillNumber and announces it through DoMonsterSkillNumber. A
 * matching CancelMonsterSkill event withdraws the number and sends DoCancelSkillAttack, but it
 * leaves _Working unchanged. Timeout, cancel and destruction each withdraw the number only while
 * _SkillTimeNumber is positive, and the first two zero it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterSkillTimeBarController : MonoBehaviour
{
    /// <summary>
    /// Icon sprites, looked up by names of the form "x{number}".
    /// </summary>
    public Sprite[] m_Sp;

    public Image m_Icon;

    public Slider m_Slider;

    public RectTransform m_SliderBar;

    public RectTransform m_BarBG;

    public RectTransform m_FillArea;

    private int _MonsterIndex;
    private int _SkillTime;
    private float _SkillTimeDelta;
    private bool _Working = false;
    /// <summary>
    /// Zero means no number is announced. A positive value is announced and must be withdrawn
    /// later.
    /// </summary>
    private int _SkillTimeNumber;

    public GameObject m_BlinkPrefab;
    private GameObject _BlinkGo;

    /// <summary>
    /// Group ID passed to DropGroupManager.GetRandomId. A value of zero or less means the skill has
    /// no cancel number.
    /// </summary>
    private int _CancelTimeGroupID;

    void Awake()
    {
        // Subscribed here and removed in OnDestroy, so the singleton keeps no handler pointing at
        // a destroyed bar.
        Singleton<DelegetManager>.Instance.CancelMonsterSkill += CancelSkillTime;
    }

    void OnDestroy()
    {
        _Working = false;
        Singleton<DelegetManager>.Instance.CancelMonsterSkill -= CancelSkillTime;
        if (_BlinkGo != null)
        {
            Destroy(_BlinkGo);
        }

        // If a cancel number is still announced, destroying the bar mid-cast withdraws it and
        // clears the global slot.
        if (_SkillTimeNumber > 0)
        {
            DelegetManager.DoMonsterSkillNumber(_SkillTimeNumber, false);
            Singleton<GlobalVariableManager>.Instance.m_MonsterSkillNumber = 0;
        }
    }

    public void SetData(int skillID, int monsterIndex, MonsterTypes type)
    {
        _MonsterIndex = monsterIndex;
        _SkillTime = DataManager.MonsterSkillDB.GetDataByNameByID<int>(skillID, "SkillTime");
        if (_SkillTime > 0)
        {
            SetBlink();
            _CancelTimeGroupID = DataManager.MonsterSkillDB.GetDataByNameByID<int>(skillID, "CancelTimeNumber");

            m_Slider.value = 1;
            _Working = true;
            _SkillTimeDelta = 0;

            // Normal monsters get a 220-wide bar and elites a 120-wide bar. The fill area is
            // always 40 narrower, so it is 180 or 80.
            int barWidth = 220;
            if (type == MonsterTypes.MT_Elite)
            {
                barWidth = 120;
                m_Icon.transform.localPosition = new Vector3(-40, 0, 0);
            }

            // Only the widths change here; the heights are read back from the current rects.
            m_BarBG.sizeDelta = new Vector2(barWidth, m_BarBG.rect.height);
            m_FillArea.sizeDelta = new Vector2(barWidth - 40, m_FillArea.rect.height);
            m_SliderBar.sizeDelta = new Vector2(barWidth, m_BarBG.rect.height);

            if (_CancelTimeGroupID > 0)
            {
                _SkillTimeNumber = Singleton<DropGroupManager>.Instance.GetRandomId(_CancelTimeGroupID);
                Singleton<GlobalVariableManager>.Instance.m_MonsterSkillNumber = _SkillTimeNumber;
                DelegetManager.DoMonsterSkillNumber(_SkillTimeNumber, true);
            }
            // With no cancel number this looks for the sprite "x0".
            var iconName = string.Format("x{0}", _SkillTimeNumber);
            for (int i = 0; i < m_Sp.Length; i++)
            {
                Sprite sp = m_Sp[i];
                // The sprite is swapped only when the icon is not already showing it. If no sprite
                // matches, the icon keeps its current sprite.
                if (sp.name == iconName && m_Icon.sprite.name != iconName)
                {
                    m_Icon.sprite = sp;
                    break;
                }
            }
        }
        else
        {
            // With no charge time there is no countdown, so the bar hides and the attack fires at
            // once.
            m_Icon.gameObject.SetActive(false);
            m_Slider.gameObject.SetActive(false);
            DelegetManager.DoMonsterSkillAttack(_MonsterIndex);
        }
    }

    void Update()
    {
        if (_Working)
        {
            _SkillTimeDelta += Time.deltaTime;
            IncreaseSlider();
            // The timer runs once: after firing, _SkillTime is 0 and _Working stays false, so the
            // attack is never repeated by this bar.
            if (_SkillTimeDelta >= _SkillTime)
            {
                _SkillTimeDelta = 0;
                _Working = false;
                _SkillTime = 0;
                if (_SkillTimeNumber > 0)
                {
                    DelegetManager.DoMonsterSkillNumber(_SkillTimeNumber, false);
                    Singleton<GlobalVariableManager>.Instance.m_MonsterSkillNumber = 0;
                    _SkillTimeNumber = 0;
                }
                DelegetManager.DoMonsterSkillAttack(_MonsterIndex);
            }
        }
    }

    private void IncreaseSlider()
    {
        // Example: with _SkillTime 5 and 2 s elapsed, the value is 1 - 2/5 = 0.6. This runs only
        // while _Working, which SetData and FrozenSkillTime allow only when _SkillTime > 0, so it
        // never divides by zero.
        m_Slider.value = 1f - _SkillTimeDelta / _SkillTime;
    }

    private void CancelSkillTime(int number)
    {
        // The number > 0 check stops a zero from matching a bar whose _SkillTimeNumber is also 0.
        if (_SkillTimeNumber == number && number > 0)
        {
            DelegetManager.DoMonsterSkillNumber(_SkillTimeNumber, false);
            Singleton<GlobalVariableManager>.Instance.m_MonsterSkillNumber = 0;
            _SkillTimeNumber = 0;
            DelegetManager.DoCancelSkillAttack(_MonsterIndex);
        }
    }

    public void FrozenSkillTime(bool flag)
    {
        // Freezing only pauses accumulation, and unfreezing resumes from the same elapsed time;
        // a bar with no skill time left, or none at all, stays stopped.
        _Working = !flag && _SkillTime > 0;
    }

    private void SetBlink()
    {
        // Needs an object tagged MainCvs. The blink overlay is made a child of it and stretched to
        // fill it.
        var cvs = GameObject.FindGameObjectWithTag("MainCvs");
        _BlinkGo = Instantiate(m_BlinkPrefab);
        // SetParent keeps the world position by default, so the offsets, scale and z below are
        // reset to fit the overlay to the canvas.
        _BlinkGo.transform.SetParent(cvs.transform);

        var rt = _BlinkGo.transform as RectTransform;
        rt.offsetMax = new Vector2(0, 0);
        rt.offsetMin = new Vector2(0, 0);
        _BlinkGo.transform.localScale = Vector3.one;
        var pos = _BlinkGo.transform.localPosition;
        pos.z = 0;
        _BlinkGo.transform.localPosition = pos;
    }
}
