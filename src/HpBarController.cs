/*
 * Drives a health bar slider: it sizes the bar once, then swaps the fill sprite among three tiers
 * as the value changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpBarController : MonoBehaviour {
	public float m_Low_Percent;
	public float m_Middle_Percent;
	public Sprite m_HP_Low;
	public Sprite m_HP_Middle;
	public Sprite m_HP_Full;
	public Image m_HP;
	public RectTransform m_BarBG;

	Slider _Slider;


	public HpBarController() {
	}

	void Awake() {
		_Slider = GetComponent<Slider>();
	}

	public void InitHpBar( int barWidth ) {
		RectTransform rct = transform as RectTransform;
		// Only the width comes from the caller. The height is copied from the background rect, and
		// the value resets to full.
		rct.sizeDelta = new Vector2( barWidth, m_BarBG.rect.height );
		SetSliderValue( 1.0f );
	}

	public void SetSliderValue( float value ) {
		_Slider.value = value;
		// Low is checked first. With m_Low_Percent 0.2 and m_Middle_Percent 0.5, a value of 0.1
		// picks low, 0.3 picks middle and 0.6 picks full. A null tier sprite makes that tier fall
		// through to the next check.
		if( m_HP_Low != null && value <= m_Low_Percent ) {
			ChangeSprite( m_HP_Low );
		} else if( m_HP_Middle != null && value <= m_Middle_Percent ) {
			ChangeSprite( m_HP_Middle );
		} else {
			ChangeSprite( m_HP_Full );
		}
	}

	void ChangeSprite( Sprite sp ) {
		if( m_HP.sprite.name != sp.name ) {
			m_HP.sprite = sp;
		}
	}

	public void SetSliderPosition( Vector3 pos ) {
		transform.localPosition = pos;
	}

	/// <summary>
	/// 根据底框的大小修正Slider的位置
	/// </summary>
	/// <param name="offsetX">Offset x.</param>
	public void FixSliderPosition( int offsetX ) {
		Vector3 pos = transform.localPosition;
		// Adds to the current position, so two calls with 10 shift the bar by 20.
		pos.x += offsetX;
		transform.localPosition = pos;
	}
}
