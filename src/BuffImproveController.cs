/*
 * Shows a short floating popup for a buff. For a buff with zero duration in the buffer table, it
 * picks an icon by buff type and writes the amount. It then always plays a half-second tween that
 * lifts the object 30 units while fading the icon, arrow and text, and destroys the object when
 * the tween ends.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BuffImproveController : MonoBehaviour {
    public Image Arrow;
    public Image m_Icon;
    public Sprite[]     m_Sp;
    public Sprite       m_AttackSp;
    public Sprite       m_AttackRateSp;
    public Text         m_PropertyValue;
    public void SetData( int buffID ) {
        // Only zero-duration entries fill in the icon and text; any other entry keeps whatever the
        // object already shows before it fades.
        int During = DataManager.BufferDB.GetDataByNameByID<int>( buffID, "During" );
        if (During == 0) {
            int BuffType = DataManager.BufferDB.GetDataByNameByID<int>( buffID, "BuffType" );
            int BuffValue = DataManager.BufferDB.GetDataByNameByID<int>( buffID, "BuffValue" );
            int BuffPercent = DataManager.BufferDB.GetDataByNameByID<int>( buffID, "BuffPercent" );


            switch ((BuffTypes)BuffType) {
                case BuffTypes.BT_IceAttackRate:
                case BuffTypes.BT_BrunAttackRate:
                case BuffTypes.BT_ThunderAttackRate:
                case BuffTypes.BT_PoisonAttackRate:
                case BuffTypes.BT_WoodAttackRate:
                    // The sprite index works out to BuffType minus 11, so m_Sp must list the five
                    // rate icons in enum order; a type value of 11 would pick m_Sp[0].
                    int n = BuffType - 10;
                    m_Icon.sprite = m_Sp[n - 1];
                    
                    break;
                case BuffTypes.BT_Attack:
                    m_Icon.sprite = m_AttackSp;
                    break;
                case BuffTypes.BT_AttackRate:
                    m_Icon.sprite = m_AttackRateSp;
                    break;
            }

            if (BuffValue > 0) {
                m_PropertyValue.text = BuffValue.ToString();
            }
            else {
                // Percent is stored in hundredths, so a BuffPercent of 250 shows as "2.5%".
                m_PropertyValue.text = string.Format( "{0}%", BuffPercent * 0.01f );
            }
           
        }

        // All four tweens are inserted at time 0, so they run together and the sequence ends after
        // 0.5 seconds.
        Sequence sequence = DOTween.Sequence();
        sequence.Insert( 0f, transform.DOLocalMove( new Vector3( 0f, 30, 0f ), 0.5f )
                                        .SetEase( Ease.OutQuad ) );
                                        
        sequence.Insert( 0f, m_Icon.DOFade( 0f, 0.5f ).SetEase( Ease.Linear ) );
        sequence.Insert( 0f, Arrow.DOFade( 0f, 0.5f ).SetEase( Ease.Linear ) );
        sequence.Insert( 0f, m_PropertyValue.DOFade( 0f, 0.5f ).SetEase( Ease.Linear ) );
        // The popup removes itself, so nothing should keep using it after the tween completes.
        sequence.OnComplete( () => {
            // delete 
            GameObject.DestroyImmediate( gameObject );
        });

    }
	
}
