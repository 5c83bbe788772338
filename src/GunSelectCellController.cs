/*
 * Fills one selectable gun card from a GunModel and the item and gun pipe tables. It shows the
 * name, full icon, level and formatted attack, one skill icon per entry in the gun's skill group,
 * and one star per owned skill. Choosing the card writes the gun ID into the global selection and
 * raises the close event for the selection screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GunSelectCellController : MonoBehaviour {
	public GameObject m_BG;
	public GameObject m_BG1;
	public GameObject m_SkillParent;
	public GameObject m_SkillPrefab;
	public GameObject m_SelectBtn;
	public GameObject m_AlreadySelectedBtn;
	public Image m_GunIcon;
	public Sprite[] m_Sp;
	public Text m_GunName;
	public Text m_GunLevel;
	public Text m_Attack;
	public GameObject[] m_Stars;

	int _GunID;


	public GunSelectCellController() {
	}

	public void SetData( GunModel model ) {
		if( model == null ) {
			return;
		}

		_GunID = model.ID;
		m_GunName.text = DataManager.ItemDB.GetDataByNameByID<string>( _GunID, "ItemName" );
		string icon = DataManager.ItemDB.GetDataByNameByID<string>( _GunID, "ItemFullIcon" );
		for( int i = 0, imax = m_Sp.Length; i < imax; i++ ) {
			Sprite sp = m_Sp[i];
			// A sprite is used only when its name matches the table icon, and it is skipped when
			// the image already shows that name. With no match, the previous sprite stays.
			if( sp.name == icon && m_GunIcon.sprite.name != icon ) {
				m_GunIcon.sprite = sp;
				m_GunIcon.SetNativeSize();
				break;
			}
		}
		m_BG.SetActive( false );
		m_BG1.SetActive( true );
		InitSkills( model );
		m_GunLevel.text = ( model.CurLevel ).ToString();
		m_Attack.text = Utils.FormatGold( model.Attack.ToString() );
		ShowStars( model.SkillList.Count );
		if( _GunID == Singleton<GlobalVariableManager>.Instance.m_SelectedGunID ) {
			m_AlreadySelectedBtn.SetActive( true );
			m_SelectBtn.SetActive( false );
		}
		else {
			m_AlreadySelectedBtn.SetActive( false );
			m_SelectBtn.SetActive( true );
		}
		// Runs after the default background swap above, so a gun with SlotIndex above 0 ends with
		// m_BG shown and m_BG1 hidden.
		if( model.SlotIndex > 0 ) {
			m_BG.SetActive( true );
			m_BG1.SetActive( false );
		}
	}

	void InitSkills( GunModel model ) {
		string skillStr = DataManager.GunPipeDB.GetDataByNameByID<string>( _GunID, "SkillGroup" );
		// Each ';'-separated entry must parse as an int, since Convert.ToInt32 throws on an empty
		// or non-numeric piece, such as one left by a trailing ';'.
		string[] skills = skillStr.Split( ';' );
		SkillIconCellController[] controllers = Utils.GetGameObjectFromParent<SkillIconCellController>( m_SkillPrefab, m_SkillParent, skills.Length );

		for( int i = 0; i < skills.Length; i++ ) {
			int skillID = Convert.ToInt32( skills[i] );
			if( model != null ) {
				controllers[i].SetData( _GunID, skillID, model.CurLevel, model.SkillList.Contains( skillID ) );
			}
			else {
				controllers[i].SetData( _GunID, skillID, 0, false );
			}
		}
	}

	void ShowStars( int skillCount ) {
		for( int i = 0; i < m_Stars.Length; i++ ) {
			// Example: with 5 star objects and 2 owned skills, stars 0 and 1 show and stars 2 to 4
			// hide. A count above the array length shows them all.
			if( i < skillCount ) {
				m_Stars[i].SetActive( true );
			}
			else {
				m_Stars[i].SetActive( false );
			}
		}
	}

	public void SelectGun() {
		Singleton<GlobalVariableManager>.Instance.m_SelectedGunID = _GunID;
		DelegetManager.DoCloseSelectGun();
	}
}
