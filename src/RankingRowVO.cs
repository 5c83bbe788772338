/*
 * Builds one ranking-table row from a decoded JSON Hashtable. The row position comes from the
 * caller, not from the table.
 */
using System.Collections;
using UnityEngine;
//显示一行
public class RankingRowVO  {
    public int userId;
    public string userName;
    public string userDps;
    public int rankingIndex;    
    public int equipLogo;
    public int bestScore;       //历史最高记录

    public int supportNum;      //排行榜支持人数
    public int dev;     

    /// <summary>
    /// A missing key falls back to a default: -1 for userId, empty strings for name and DPS, 0 for
    /// the counters and DEV_TYPE_WP for dev. A key that is present goes through int.Parse on its
    /// ToString. A decoded number 12 gives "12", which parses, but "12.5" throws FormatException
    /// and a null value throws NullReferenceException.
    /// </summary>
    public static RankingRowVO GetNew(int index, Hashtable ht) {
        return new RankingRowVO {
            userId          = ht.ContainsKey("userId") ?
                                int.Parse(ht["userId"].ToString()) :
                                -1,

            userName        = ht.ContainsKey("userName") ?
                                ht["userName"].ToString() :
                                string.Empty,

            userDps =       ht.ContainsKey("userDps") ?
                                ht["userDps"].ToString() :
                                string.Empty,

            rankingIndex    = index,

            equipLogo       = ht.ContainsKey("equipLogo") ?
                                int.Parse(ht["equipLogo"].ToString()) : 
                                0,

            bestScore       = ht.ContainsKey("bestScore") ?
                                int.Parse(ht["bestScore"].ToString()) : 
                                0,

            supportNum      = ht.ContainsKey("supportNum") ?
                                int.Parse(ht["supportNum"].ToString()) :
                                0,

            dev             = ht.ContainsKey("dev") ?
                                int.Parse(ht["dev"].ToString()) :
                                HttpConstants.DEV_TYPE_WP,     //兼容以前没有dev字段的
        };
    }
}
