/*
 * Shows one achievement row and handles claiming its diamond reward. SetData reads the row's name,
 * target count, star level and icon from the achievement table, then fills the text, progress bar,
 * stars and claim button. ObtainAwardDiamond is set as the button's click handler: it records the
 * claim, pays the diamonds, then calls SetData again for the next achievement in the chain or
 * shows the finished state. _IndexID and _CurNumber carry the current row between these calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementCellController : MonoBehaviour
{
    public Image m_Logo;
    public Text m_AchieveName;
    public Text m_CompleteNumber;
    public GameObject[] m_Stars;
    public ButtonController m_ObtainBtn;
    public GameObject m_Done;
    public Sprite[] m_Sp;
    public Slider m_ExpBar;

    /// <summary>
    /// Table ID of the row currently shown; SetData sets it and the click handler reads it, so a
    /// claim refers to the last row set.
    /// </summary>
    private int _IndexID;
    private int _CurNumber;

    public void SetData(int indexID, int curNumber, bool isObtain)
    {
        _IndexID = indexID;
        _CurNumber = curNumber;

        m_AchieveName.text = DataManager.AchievementDB.GetDataByNameByID<string>(indexID, "Name");
        int completeNumber = DataManager.AchievementDB.GetDataByNameByID<int>(indexID, "CompleteNumber");
        m_CompleteNumber.text = string.Format("{0}/{1}", curNumber, completeNumber);

        // Multiplying by 1f forces float division, so 3 of 10 gives 0.3 instead of the integer
        // result 0.
        m_ExpBar.value = curNumber / (completeNumber * 1f);

        int starLevel = DataManager.AchievementDB.GetDataByNameByID<int>(indexID, "StarLevel");
        if (isObtain)
        {
            m_ObtainBtn.gameObject.SetActive(false);
            m_Done.SetActive(true);
        }
        else
        {
            // An unclaimed achievement lights one star fewer than its StarLevel, so a level 3 row
            // shows 2 stars until it is claimed and 3 after.
            starLevel--;
            int diamondNumber = DataManager.AchievementDB.GetDataByNameByID<int>(_IndexID, "DiamondNumber");
            m_ObtainBtn.gameObject.SetActive(true);
            m_ObtainBtn.Content(diamondNumber.ToString());
            m_ObtainBtn.ButtonClick = ObtainAwardDiamond;

            m_Done.SetActive(false);

            // The button is clickable only once the condition is met, and the handler checks again
            // before it pays.
            bool isComplete = Singleton<AchievementManager>.Instance.CheckConditionComplete(_IndexID);
            if (isComplete)
            {
                m_ObtainBtn.BtnEnable();
            }
            else
            {
                m_ObtainBtn.BtnDisable();
            }
        }

        for (int i = 0; i < m_Stars.Length; i++)
        {
            if (i < starLevel)
            {
                m_Stars[i].SetActive(true);
            }
            else
            {
                m_Stars[i].SetActive(false);
            }
        }
        string iconName = DataManager.AchievementDB.GetDataByNameByID<string>(indexID, "Icon");

        // Picks the first sprite whose name matches the Icon column, and leaves the logo alone
        // when it already shows that icon.
        for (int i = 0; i < m_Sp.Length; i++)
        {
            Sprite sp = m_Sp[i];
            if (sp.name == iconName && m_Logo.sprite.name != iconName)
            {
                m_Logo.sprite = sp;
                break;
            }
        }
    }

    public void ObtainAwardDiamond()
    {
        if (_IndexID > 0)
        {
            bool isComplete = Singleton<AchievementManager>.Instance.CheckConditionComplete(_IndexID);
            if (isComplete)
            {
                Singleton<PlayerManager>.Instance.AddAchieveDoneList(_IndexID);

                // This is read before SetData below replaces _IndexID, so the reward and the tip
                // use the claimed achievement's amount.
                int diamondNumber = DataManager.AchievementDB.GetDataByNameByID<int>(_IndexID, "DiamondNumber");
                Singleton<PlayerManager>.Instance.AddDiamond(diamondNumber);

                int nextIndex = DataManager.AchievementDB.GetDataByNameByID<int>(_IndexID, "NextID");
                if (nextIndex > 0)
                {
                    // Pass-wave achievements recount progress for the next ID, while other types
                    // carry the current count forward.
                    int completeType = DataManager.AchievementDB.GetDataByNameByID<int>(nextIndex, "CompleteType");
                    if (completeType == (int)AchieveCompleteTypes.AT_PassWave)
                    {
                        this.SetData(nextIndex, Singleton<AchievementManager>.Instance.GetConditionCompleteCount(nextIndex), false);
                    }
                    else
                    {
                        this.SetData(nextIndex, _CurNumber, false);
                    }
                }
                else
                {
                    // A NextID of 0 means the chain is finished, so the button is hidden and every
                    // star is lit.
                    m_ObtainBtn.gameObject.SetActive(false);
                    m_Done.SetActive(true);
                    for (int i = 0; i < m_Stars.Length; i++)
                    {
                        m_Stars[i].SetActive(true);
                    }
                }

                string str = string.Format(DataManager.GetDocText(220), diamondNumber);
                TextTips.Show(transform, str, 30f, 20, 1.5f);

                DelegetManager.DoRefreshAchievementNew();
            }
            else
            {
                DelegetManager.DoShowSingleAlert(DataManager.GetDocText(100001));
            }
        }
    }
}
