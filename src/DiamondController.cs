/*
 * Shows the player's diamond count, refreshing on enable and on each DiamondUpdate event. The
 * subscription lasts from Awake to OnDestroy, so updates also arrive while the object is inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiamondController : MonoBehaviour
{
	public Text m_DiamondNumber;

    void Awake()
    {
        Singleton<DelegetManager>.Instance.DiamondUpdate += RefreshUI;
    }

    void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.DiamondUpdate -= RefreshUI;
    }

    void OnEnable()
    {
        RefreshUI();
    }

    void RefreshUI()
	{
		m_DiamondNumber.text = Singleton<PlayerManager>.Instance.Diamond.ToString();
	}

	public void OpenCashUI()
	{
		DelegetManager.DoOpenCashUI();
	}
}
