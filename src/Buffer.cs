/*
 * Holds one applied buff. The constructor copies every field for a buff ID from the buffer table
 * and stamps the start time. IsTimeOver and CanHandle tell a caller when the buff has run out or
 * was forced to end through SetTimeOver, and ResetTime restarts the clock when the same buff is
 * applied again. The description methods build localized text from the stored type, amounts,
 * duration and quality.
 */
using UnityEngine;
using System;
using System.Text;

public class Buffer {

    public int ID;
    public DateTime BeginTime;
    public int BufferType;
    /// <summary>
    /// BufferValue is a flat amount; when it is not positive, the code here and in BufferController
    /// falls back to BufferPercent, which is in hundredths, so 250 means 2.5 percent.
    /// </summary>
    public int BufferValue;
    public int BufferPercent;
    /// <summary>
    /// BufferDuring is the lifetime in whole seconds. Param is an extra amount whose use depends on
    /// the type: BufferController uses it as a speed percent for poison and as per-second damage
    /// for wood.
    /// </summary>
    public int BufferDuring;
    public int Param;
    public int BufferQuality;
    public string EffectAction;
    /// <summary>
    /// Set by SetTimeOver to end the buff early regardless of elapsed time; nothing here clears it
    /// again.
    /// </summary>
    private bool _HandleFlag = false;
    public Buffer( int bufferID ) {
        ID = bufferID;
        BufferType = DataManager.BufferDB.GetDataByNameByID<int>( bufferID, "BuffType" );
        BufferValue = DataManager.BufferDB.GetDataByNameByID<int>( bufferID, "BuffValue" );
        BufferPercent = DataManager.BufferDB.GetDataByNameByID<int>( bufferID, "BuffPercent" );
        BufferDuring = DataManager.BufferDB.GetDataByNameByID<int>( bufferID, "During" );
        BufferQuality = DataManager.BufferDB.GetDataByNameByID<int>( bufferID, "Quality" );
        EffectAction = DataManager.BufferDB.GetDataByNameByID<string>( bufferID, "EffectAction" );
        Param = DataManager.BufferDB.GetDataByNameByID<int>( bufferID, "Param" );
        // DateTime.Now is wall-clock time, so elapsed time keeps growing even while the game's
        // Update loop is skipped.
        BeginTime = System.DateTime.Now;
    }

    public bool IsTimeOver() {
        if (_HandleFlag) {
            return true;
        }
        TimeSpan during = System.DateTime.Now.Subtract( BeginTime );
        // Convert.ToInt32 rounds to the nearest whole second, with halves going to the even
        // neighbour. With BufferDuring 5, an elapsed 5.5 seconds rounds to 6 and the buff ends,
        // while 5.4 seconds rounds to 5 and the buff stays active.
        int duringSeconds = System.Convert.ToInt32( during.TotalSeconds );
        
        if ( duringSeconds > BufferDuring ) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A buff is only checked for expiry when it has a positive duration or has been forced over; a
    /// zero-duration buff is never handled until SetTimeOver is called.
    /// </summary>
    public bool CanHandle() {
        if (BufferDuring > 0 || _HandleFlag) {
            return true;
        }
        else { 
            return false;
        }
    }

    public void SetTimeOver() {
        _HandleFlag = true;
    }
    
    //最新BUFF覆盖旧BUFF时候调用
    public void ResetTime() {
        // Only the clock restarts; amounts already applied by the owner stay as they are.
        BeginTime = System.DateTime.Now;
    }

    public string GetBuffDescript() {
        // Each case appends at most one amount line plus an optional duration line; types not
        // listed return an empty string.
        StringBuilder sbDescript = new StringBuilder();

        

        switch ( ( BuffTypes )BufferType ) {
            // For the five element attack types, a flat BufferValue wins over BufferPercent. The
            // duration line passes a per-type doc text as its second argument.
            case BuffTypes.BT_IceAttack:
                if ( BufferValue > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 107 ), BufferValue );
                }
                else if ( BufferPercent > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 108 ), BufferPercent * 0.01f );
                }

                if ( BufferDuring > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 109 ), BufferDuring, DataManager.GetDocText( 90 ) );
                }
                break;
            case BuffTypes.BT_BrunAttack:
                if ( BufferValue > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 107 ), BufferValue );
                }
                else if ( BufferPercent > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 108 ), BufferPercent * 0.01f );
                }
                if ( BufferDuring > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 109 ), BufferDuring, DataManager.GetDocText( 91 ) );
                }
                break;
            case BuffTypes.BT_ThunderAttack:
                if ( BufferValue > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 107 ), BufferValue );
                }
                else if ( BufferPercent > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 108 ), BufferPercent * 0.01f );
                }
                if ( BufferDuring > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 109 ), BufferDuring, DataManager.GetDocText( 92 ) );
                }
                break;
            case BuffTypes.BT_PoisonAttack:
                if ( BufferValue > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 107 ), BufferValue );
                }
                else if ( BufferPercent > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 108 ), BufferPercent * 0.01f );
                }
                if ( BufferDuring > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 109 ), BufferDuring, DataManager.GetDocText( 93 ) );
                }
                break;
            case BuffTypes.BT_WoodAttack:
                if ( BufferValue > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 107 ), BufferValue );
                }
                else if ( BufferPercent > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 108 ), BufferPercent * 0.01f );
                }
                if ( BufferDuring > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 109 ), BufferDuring, DataManager.GetDocText( 94 ) );
                }
                break;

            case BuffTypes.BT_IceAttackRate:
                // Rate types always format the percent, even when it is zero, with a per-type doc
                // text as the first argument.
                sbDescript.AppendFormat( DataManager.GetDocText( 114 ), DataManager.GetDocText( 90 ), BufferPercent * 0.01f );
                break;
            case BuffTypes.BT_BrunAttackRate:
                sbDescript.AppendFormat( DataManager.GetDocText( 114 ), DataManager.GetDocText( 91 ), BufferPercent * 0.01f );
                break;
            case BuffTypes.BT_ThunderAttackRate:
                sbDescript.AppendFormat( DataManager.GetDocText( 114 ), DataManager.GetDocText( 92 ), BufferPercent * 0.01f );
                break;
            case BuffTypes.BT_PoisonAttackRate:
                sbDescript.AppendFormat( DataManager.GetDocText( 114 ), DataManager.GetDocText( 93 ), BufferPercent * 0.01f );
                break;
            case BuffTypes.BT_WoodAttackRate:
                sbDescript.AppendFormat( DataManager.GetDocText( 114 ), DataManager.GetDocText( 94 ), BufferPercent * 0.01f );
                break;

            case BuffTypes.BT_Attack:
                if ( BufferValue > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 32 ), BufferValue );
                }
                else if ( BufferPercent > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 110 ), BufferPercent * 0.01f );
                }
                break;
            case BuffTypes.BT_CritRate:
                if ( BufferPercent > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 33 ), BufferPercent * 0.01f );
                }
                break;
            case BuffTypes.BT_AttackRate:
                if ( BufferValue > 0 ) {
                    // This text is appended with no arguments, so the flat value itself is not
                    // shown.
                    sbDescript.AppendFormat( DataManager.GetDocText( 111 ) );
                }
                else if ( BufferPercent > 0 ) {
                    sbDescript.AppendFormat( DataManager.GetDocText( 112 ), BufferPercent * 0.01f );
                }
                break;
            case BuffTypes.BT_MonsterDoubleDrop:
                if ( BufferValue > 0 ) {
                    // Double drop is only described for a positive value, and passes both the
                    // value and the duration.
                    sbDescript.AppendFormat( DataManager.GetDocText( 113 ), BufferValue,BufferDuring );
                }
                break;
        }
        return sbDescript.ToString();
    }

    public string GetBufferQualityDescript() {
        // Qualities 1 to 5 map to five doc texts; any other quality yields an empty string.
        string ret = string.Empty;
        switch ( BufferQuality ) {
            case 1:
                ret = DataManager.GetDocText( 115 );
                break;
            case 2:
                ret = DataManager.GetDocText( 116 );
                break;
            case 3:
                ret = DataManager.GetDocText( 117 );
                break;
            case 4:
                ret = DataManager.GetDocText( 118 );
                break;
            case 5:
                ret = DataManager.GetDocText( 119 );
                break;
        }
        return ret;
    }

    public string GetBuffColor() {
        // Quality 1 maps to the first color, so a quality below 1 has no valid index.
        return Constants.m_EquipColors[BufferQuality-1];
    }
}
