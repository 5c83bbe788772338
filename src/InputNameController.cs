/*
 * Collects a nickname and shows doc text tips for empty or too-long input. On success it stores
 * the name, saves a guide step, opens the map view and destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputNameController : MonoBehaviour {
	public Text m_Tips;
	public Text m_Holder;
	public InputField m_Input;


	public InputNameController() {
	}

	void Awake() {
		m_Input.characterValidation = InputField.CharacterValidation.Name;
		m_Input.keyboardType = TouchScreenKeyboardType.Default;
	}

	void OnEnable() {
		m_Tips.text = string.Empty;
		m_Holder.text = DataManager.GetDocText(54);
	}

	public void PressBtn() {
		string nickName = m_Input.text;
		if( !string.IsNullOrEmpty( nickName ) ) {
			// Eight characters is the limit: a 9-character name shows doc text 53 and nothing is
			// saved.
			if( nickName.Length <= 8 ) {
				Singleton<PlayerManager>.Instance.UserName = nickName;
				Singleton<PlayerManager>.Instance.KillBossID = 100121;
				int guideId = (int)GuideTypes.GT_MapCameraMove;
				Singleton<PlayerManager>.Instance.SaveGuide( guideId );

				DelegetManager.DoShowMapTopDown();
				Destroy( gameObject );
			} else {
				m_Tips.text = DataManager.GetDocText( 53 );
			}
		} else {
			m_Tips.text = DataManager.GetDocText( 54 );
		}
	}
}
