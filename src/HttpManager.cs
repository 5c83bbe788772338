/*
 * Keeps the player's ranking identity and daily vote record, sends ranking, voting, exchange and
 * receipt requests through Http, and applies the replies to local state. Init must run first: it
 * loads the saved id, rank, points and vote record from PlayerPrefs, clears votes from a previous
 * day, and takes the Http instance that every request method uses. Each request goes with a
 * callback that returns early when errCode is above zero. Otherwise the callback parses the reply
 * Hashtable, writes values through the persisting properties, and raises UpdateRankUI or
 * UpdateSupportNum so listeners can refresh.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;


public class HttpManager : Singleton<HttpManager> {

    /// <summary>
    /// Raised only after a successful ranking sync, not after joining.
    /// </summary>
    public delegate void OnUpdateRankUI ();
    public event OnUpdateRankUI UpdateRankUI ;

    /// <summary>
    /// Carries either a ranked user's new support count or the local player's own support points,
    /// depending on which id is passed.
    /// </summary>
    public delegate void OnUpdateSupportNum (int userId, int supportNum);
    public event OnUpdateSupportNum UpdateSupportNum ;

    private int   _UserID;          //用户ID
    private int   _UserRank;        //用户排名
    private int   _SupportPoints;   //可兑换的支持点数(满30个点即可兑换)
    private SupportVO _SupportVO;     //支持的详细信息
    private Http  m_Http;
    /// <summary>
    /// Replaced as a whole by each join or sync reply, so any saved reference to an older list goes
    /// stale.
    /// </summary>
    public  List<RankingRowVO>  m_RankList = new List<RankingRowVO>();   //排行榜的数据 


    /// <summary>
    /// Reads the vote record before ClearSupportUser so that it has a timestamp to compare against
    /// today.
    /// </summary>
    public void Init() {
        _UserID             = PlayerPrefs.GetInt("UserID", 0);
        _UserRank           = PlayerPrefs.GetInt("UserRank", 0);
        _SupportPoints      = PlayerPrefs.GetInt("SupportPoints", 0);
        _SupportVO          = GetSupportVO();
        ClearSupportUser();

        m_Http              = Http.Instance;
    }
    //加入排行榜
    public void JoinRanking(string userDps,int equipLogo ,string name) {
        Hashtable ht        = new Hashtable();
        ht["userId"]        = _UserID;
        ht["userName"]      = name;
        ht["bestScore"]     = userDps;
        ht["userDps"]       = userDps;
        ht["equipLogo"]     = equipLogo;
        
        // bestScore and userDps are sent with the same value.
        m_Http.Send( HttpConstants.HTTP_OP_RANKING_ADD, ht.toJson(), OnJoinRankingRespond );
    }
    //加入排行榜，等待响应
    private void OnJoinRankingRespond(int optCode, int errCode, object responseData) {
        if (errCode > 0) {
            return;
        }

        Hashtable parsedData = responseData as Hashtable;
        // The reply must contain userIndex, userId and scoreRank, or parsing throws.
        UserRank        = int.Parse(parsedData["userIndex"].ToString());
        UserID          = int.Parse(parsedData["userId"].ToString());
        m_RankList.Clear();
        m_RankList      = parseRespondRankingData(parsedData);
    }
    //更新排行榜数据
    public void UpdateRankingData() {
        Hashtable ht    = new Hashtable();
        ht["userId"]    = _UserID;

        m_Http.Send( HttpConstants.HTTP_OP_RANKING_SYNC, ht.toJson(), OnSyncRankingDataRespond );
    }
    //更新排行榜等待响应 
    private void OnSyncRankingDataRespond(int optCode, int errCode, object responseData) {
        if (errCode > 0) {
            Debug.Log(string.Format("Http occur error. op:{0}, errCode:{1}", optCode, errCode));
            return;
        }

        Hashtable parsedData    = responseData as Hashtable;

        // Assigning through the properties rather than the fields writes each value to PlayerPrefs
        // at once.
        UserID                  = int.Parse(parsedData["userId"].ToString());
        UserRank                = int.Parse(parsedData["userIndex"].ToString());
        SupportPoints           = int.Parse(parsedData["supportPoints"].ToString());
        
        m_RankList              = parseRespondRankingData(parsedData);

        DoUpdateRankUI();
    }

    //为某用户投票
    public void Support(int beSupportedUserId) {
        // Ids of zero or below are ignored, since zero is the default when no id has been saved.
        if(beSupportedUserId <= 0) {
            return;
        }

        if( !UserCanBeSupported(beSupportedUserId))
            return;

        Hashtable ht            = new Hashtable();
        ht["userId"]            = _UserID;
        ht["beSupportedUserId"] = beSupportedUserId;
        // The device type is always the Android constant, whatever platform runs the code.
        ht["dev"] = HttpConstants.DEV_TYPE_ANDROID;
        m_Http.Send(HttpConstants.HTTP_OP_RANKING_SUPPORT, ht.toJson(), OnSupportRespond);
    }
    //为某用户投票
    private void OnSupportRespond(int optCode, int errCode, object responseData) {
        if (errCode > 0) {
            Debug.Log(string.Format("Http occur error. op:{0}, errCode:{1}", optCode, errCode));
            return;
        }

        Hashtable parsedData    = responseData as Hashtable;
        
        UserID                  = int.Parse( parsedData["userId"].ToString() );
        int excludeSupportUser  = int.Parse(parsedData["beSupportedUserId"].ToString());
        SupportPoints           = int.Parse( parsedData["supportPoints"].ToString() );

        // A first vote creates the record, since Init leaves it null when nothing was saved.
        if(_SupportVO == null) {
            _SupportVO          = new SupportVO();
        }

        _SupportVO.SupportUsers.Add(excludeSupportUser);
        // The timestamp is the current local time in ticks; UserCanBeSupported and
        // ClearSupportUser compare it with today's midnight.
        _SupportVO.LastTimestamp= System.DateTime.Now.Ticks;
        SetSupportVO();

        //刷新支持人数
        for (int i = 0; i < m_RankList.Count; i++) {
            RankingRowVO row    = m_RankList[i];
            if (row.userId == excludeSupportUser) {
                row.supportNum++;
                DoUpdateSupportNum(excludeSupportUser, row.supportNum);
                break;
            }
        }
        //刷新我的支持兑换点数
        DoUpdateSupportNum(_UserID, SupportPoints);
    }

    //使用SupportPoints兑换钻石
    public void ExchangeDiamondBySupportPoints() {
        // Asks to exchange whole multiples of the threshold. For example, with a threshold of 30,
        // 75 points gives an exchange count of 2, and fewer than 30 sends nothing.
        if(SupportPoints >= HttpConstants.EXCHANGE_SUPPORT_COUNT) {
            int exchangeCount       = SupportPoints / HttpConstants.EXCHANGE_SUPPORT_COUNT;

            Hashtable ht            = new Hashtable();
            ht["userId"]            = _UserID;
            ht["exchange"]          = exchangeCount;

            m_Http.Send(HttpConstants.HTTP_OP_SUPPORT_EXCHANGE, ht.toJson(), OnExchangeRespond);
        }
    }

    //使用SupportPoints兑换钻石响应
    private void OnExchangeRespond (int optCode , int errCode , object responseData) {
        if (errCode > 0) {
            Debug.Log(string.Format("Http occur error. op:{0}, errCode:{1}", optCode, errCode));
            return;
        }

        Hashtable parsedData    = responseData as Hashtable;
        UserID                  = int.Parse(parsedData["userId"].ToString());
        // The reply's supportPoints replaces the local value, so the remainder after the exchange
        // comes from the server.
        SupportPoints           = int.Parse(parsedData["supportPoints"].ToString());

        //刷新支持人数
        DoUpdateSupportNum(_UserID, SupportPoints);
    }

    //解析响应返回来的排行榜数据
    private List<RankingRowVO> parseRespondRankingData (Hashtable ht) {
        ArrayList rawDatas      = ht["scoreRank"] as ArrayList;
        List<RankingRowVO> ret  = new List<RankingRowVO>();
        // Each row gets its list index as its position, so the order of scoreRank decides the
        // ranking.
        for(int i = 0; i < rawDatas.Count; i++) {
            Hashtable rh        = rawDatas[i] as Hashtable;
            ret.Add( RankingRowVO.GetNew(i, rh) );
        }

        return ret;
    }

    //用户能否被支持
    private bool UserCanBeSupported(int supportUserID) {
        if(_SupportVO == null) {
            return true;
        }
        
        // Subtracting the last vote time from today's midnight gives a negative result only when
        // that vote happened today. For example, with a vote at 10:00 today the difference is
        // about -36000 seconds.
        System.DateTime nowDate     =System.DateTime.Now.Date;
        System.DateTime oldDate     = new System.DateTime(_SupportVO.LastTimestamp);
        System.TimeSpan dateDiff    = nowDate.Subtract(oldDate);
        double sec                  = dateDiff.TotalSeconds;

        // A user is refused only if they are already in the record and the record's last vote was
        // today. Users voted for on an earlier day can be voted for again.
        if(_SupportVO != null && _SupportVO.SupportUsers.Contains(supportUserID) && sec<0) {
            return false;
        }

        return true;
    }

    //无条件判断已支持
    public bool IsSupported( int supportUserID ) {
        // Unlike UserCanBeSupported, the date is ignored, so this reflects the stored list as it
        // stands.
        if (_SupportVO != null && _SupportVO.SupportUsers.Contains(supportUserID)) {
            return true;
        }

        return false;
    }

    //另外一天之后清除支持数量
    private void ClearSupportUser() {
        if(_SupportVO != null) {
            System.DateTime nowDate     = System.DateTime.Now.Date;
            System.DateTime oldDate     = new System.DateTime( _SupportVO.LastTimestamp );
            System.TimeSpan dateDiff    = nowDate.Subtract(oldDate);
            int sec                     = System.Convert.ToInt32(dateDiff.TotalSeconds);

            // A positive difference means the last vote came before today's midnight, so the list
            // is emptied for a new day. The change is not saved here and reaches PlayerPrefs only
            // on the next SetSupportVO.
            if (sec > 0) {
                _SupportVO.SupportUsers.Clear();
                _SupportVO.LastTimestamp = 0;
            }
        }
    }





    /// <summary>
    /// Each setter saves to PlayerPrefs at once, so these values survive a restart and Init reloads
    /// them.
    /// </summary>
    public int UserID {
        get { return _UserID; }
        set { 
            _UserID = value;
            PlayerPrefs.SetInt("UserID", _UserID);
            PlayerPrefs.Save();
        }
    }
    public int UserRank {
        get { return _UserRank; }
        set { 
            _UserRank = value;
            PlayerPrefs.SetInt("UserRank", _UserRank);
            PlayerPrefs.Save();
        }
    }
    public int SupportPoints {
        get { return _SupportPoints; }
        set {
            _SupportPoints = value;
            PlayerPrefs.SetInt("SupportPoints", _SupportPoints);
            PlayerPrefs.Save();
        }
    }

    private SupportVO GetSupportVO() {
        // The record is stored under the key SupportUsers as the LitJson form of the whole
        // SupportVO.
        string jsonStr      = PlayerPrefs.GetString("SupportUsers", string.Empty);
        if(string.IsNullOrEmpty(jsonStr)) {
            return null;
        }

        return JsonMapper.ToObject<SupportVO>(jsonStr);
    }
    public void SetSupportVO() {
        if(_SupportVO != null) {
            PlayerPrefs.SetString("SupportUsers", JsonMapper.ToJson(_SupportVO));
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Goes through the singleton instance so it can be called statically; nothing is sent when
    /// there are no subscribers.
    /// </summary>
    public static void DoUpdateRankUI () {
        if (Singleton<HttpManager>.Instance.UpdateRankUI != null) {
            Singleton<HttpManager>.Instance.UpdateRankUI();
        }
    }

    public static void DoUpdateSupportNum ( int userId, int supportNum ) {
        if (Singleton<HttpManager>.Instance.UpdateSupportNum != null) {
            Singleton<HttpManager>.Instance.UpdateSupportNum( userId, supportNum );
        }
    }

    public void VerifyIapReceipt(string receipt) {
        Hashtable ht    = new Hashtable();
        ht["receipt"]   = receipt;
        m_Http.Send( HttpConstants.HTTP_OP_IAP_VERIFY, ht.toJson(), OnVerifyIapRespond );
    }

    /// <summary>
    /// The reply is not handled; the callback returns without reading it.
    /// </summary>
    private void OnVerifyIapRespond (int optCode, int errCode, object responseData) {
    }
}
