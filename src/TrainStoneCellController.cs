/*
 * Shows one stone slot. SetData fills or clears the icon, count and block overlay, and a click
 * reports the item unless the slot is blocked. Every enabled cell listens to ChoiceItem and shows
 * its border only when it holds the selected item.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainStoneCellController : MonoBehaviour {

	public Sprite[] m_Sp;

	public Image m_Icon;
	
	public GameObject m_Border;

	public Text m_ItemCount;

	public GameObject m_Block;
	
	int _ItemID;
	bool _isBlock;


	void OnEnable()
	{
		DelegetManager.Instance.ChoiceItem += SelectedStone;
	}
	
	void OnDisable()
	{
		DelegetManager.Instance.ChoiceItem -= SelectedStone;
	}

	public void SetData(int itemID, int number, bool isBlock){
		
		_ItemID = itemID;
		// An ID of 0 or less empties the slot.
		if (_ItemID > 0) {
			m_Icon.gameObject.SetActive(true);
			
			string icon = DataManager.ItemDB.GetDataByNameByID<string>(_ItemID, "ItemIcon");
			
			for (int d =0; d < m_Sp.Length; d++) {
				Sprite tempSp = m_Sp [d];
				// The swap is skipped when the icon is already shown; with no match the old icon
				// stays.
				if (tempSp.name == icon && (m_Icon.sprite.name != icon)) {
					m_Icon.sprite = tempSp;
					break;
				}
			}

			_isBlock = isBlock;
			m_Block.SetActive(isBlock);
			m_Border.SetActive (false);
			m_ItemCount.text = number.ToString();

		} else {
			ClearData();
		}
	}

	public void ClearData(){
		m_Block.SetActive (false);
		m_Icon.gameObject.SetActive (false);
		m_Border.SetActive (false);
		m_ItemCount.text = string.Empty;
		_ItemID = 0;
	}
	
	public void ButtonClick(){
		// Empty and blocked slots ignore clicks.
		if (_ItemID > 0&&!_isBlock) {
			DelegetManager.DoChoiceItem (_ItemID);
		}
	}

	private void SelectedStone(int selectItemID){
		if (selectItemID == _ItemID&& _ItemID>0) {
			m_Border.SetActive(true);
		} else {
			m_Border.SetActive(false);
		}
	}

}
