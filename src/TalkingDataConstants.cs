/// <summary>
/// Holds the string constants for TalkingData analytics: the app ID, the channel number, event
/// names and pay-type labels. Callers get the string value, not the field name, and several values
/// drop the Guide prefix of their field, e.g. m_Event_GuideTouchDown holds "TouchDown" and
/// m_Event_GuideOpenBattle holds "OpenBattle". Each member is a public const string, so it needs no
/// instance and is read as TalkingDataConstants.m_Event_BuyGift and so on.
/// </summary>
public class TalkingDataConstants
{
    // 游戏APPID
    public const string m_AppID = "YOUR_TALKINGDATA_APP_ID";
    // 渠道号
    public const string m_ChannelID = "123456";

    // 购买礼包
    public const string m_Event_BuyGift = "BuyGift";
    // 购买炮台
    public const string m_Event_BuyCannon = "BuyCannon";
    // 购买道具
    public const string m_Event_BuyTools = "BuyTools";
    // 额外体力
    public const string m_Event_AdditionalEnergy = "AdditionalEnergy";
    // 炮台属性检查
    public const string m_Event_GunBuff = "GunBuff";
    // 炮台特训
    public const string m_Event_TrainStone = "TrainStone";
    // 获得头衔
    public const string m_Event_ObtainAchievement = "ObtainAchievement";
    // 主动技能
    public const string m_Event_ManualSkill = "ManualSkill";
    // 商城奖励
    public const string m_Event_MarketAward = "MarketAward";
    // 商城额外奖励
    public const string m_Event_MarketExtraAward = "MarketExtraAward";
    // 修改商品
    public const string m_Event_MarketRefreshAward = "MarketRefreshAward";
    // 每日任务
    public const string m_Event_DailyTaskAward = "DailyTaskAward";
    // 消耗金币
    public const string m_Event_CostGold = "CostGold";
    // 消耗钻石
    public const string m_Event_CostDiamond = "CostDiamond";
    // 充值金币
    public const string m_Event_BuyGold = "BuyGold";
    // 充值钻石
    public const string m_Event_BuyDiamond = "BuyDiamond";
	// 炮弹数量
    public const string m_Event_MergeNumber = "MergeNumber";
	// 击杀怪物
    public const string m_Event_KillMonster = "KillMonster";
    // 离线奖励
    public const string m_Event_OffLineAward = "OffLineAward";
    // 炮台等级
    public const string m_Event_GunLevelUp = "GunLevelUp";
    // 选择章节
    public const string m_Event_GuideStory = "GuideStory";
    // 输入姓名
    public const string m_Event_GuideInputName= "GuideInputName";
    // 打开战斗页面
    public const string m_Event_GuideOpenBattle= "OpenBattle";
    // 进入战斗
    public const string m_Event_GuideEnterBattle = "EnterBattle";
    // 点击底部炮位
    public const string m_Event_GuideTouchDown = "TouchDown";
    // 点击左侧炮位
    public const string m_Event_GuideTouchLeft = "TouchLeft";
    // 完成双击操作
    public const string m_Event_GuideDoubleClick = "DoubleClick";
    // 进入第二章
    public const string m_Event_GuideEnterSecond = "EnterSecond";
    // 学习技能
    public const string m_Event_StudySkill = "StudySkill";
    // 免费广告
    public const string m_Event_PlayFreeAD = "PlayFreeAD";
	
    // 购买
    public const string m_PayType_Apple = "Apple";
    /// <summary>
    /// Unlike the m_Event_ names, the m_PayType_ pair holds platform labels rather than event
    /// names; being const, their values are copied into any assembly that uses them, which must be
    /// rebuilt if a value changes.
    /// </summary>
    public const string m_PayType_Android = "Android";
}
