/*
 * Shows the player's gold formatted by Utils.FormatGold, refreshing on each enable and on every
 * GoldUpdate event until the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldController : MonoBehaviour {
    public Text m_GoldNumber;

	// Use this for initialization
	void Awake () {
        Singleton<DelegetManager>.Instance.GoldUpdate += RefreshUI;
	}
    
    void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.GoldUpdate -= RefreshUI;
    }
	
    void OnEnable()
    {
        RefreshUI();
    }


    void RefreshUI()
    {
        m_GoldNumber.text = Utils.FormatGold(Singleton<PlayerManager>.Instance.Gold);
    }
}
