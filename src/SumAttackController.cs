/*
 * Shows the player's maximum attack as a formatted number, refreshed on enable and whenever
 * SumAttackUpdate is raised, for example after StudySkillController teaches a slotted gun a skill.
 */
using UnityEngine;
using UnityEngine.UI;

public class SumAttackController : MonoBehaviour
{
    public Text m_SumNumber;

    private void Awake()
    {
        Singleton<DelegetManager>.Instance.SumAttackUpdate += RefreshUI;
    }

    private void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.SumAttackUpdate -= RefreshUI;
    }

    private void OnEnable()
    {
        RefreshUI();
    }

    private void RefreshUI()
    {
        m_SumNumber.text = Utils.FormatGold(Singleton<PlayerManager>.Instance.GetMaxAttack().ToString());
    }
}
