/*
 * Shared settings for the ranking server protocol: the endpoint, the op codes sent as "op", device
 * type codes, and limits for supports and sync timing.
 */
using UnityEngine;

public class HttpConstants {
    /// <summary>
    /// The RANKING_HOST environment variable is used when it is set; otherwise the built-in default
    /// endpoint applies.
    /// </summary>
    public static readonly string HTTP_HOST = System.Environment.GetEnvironmentVariable("RANKING_HOST") ?? "http://www.tankgame.example/tank/index.php";

    public const int    HTTP_OP_RANKING_ADD      = 1;
    public const int    HTTP_OP_RANKING_SYNC     = 2;
    public const int    HTTP_OP_RANKING_SUPPORT  = 5;
    public const int    HTTP_OP_SUPPORT_EXCHANGE = 6;
    public const int    HTTP_OP_IAP_VERIFY       = 11;

    public const int    DEV_TYPE_IOS             = 1;
    public const int    DEV_TYPE_ANDROID         = 2;
    public const int    DEV_TYPE_WP              = 3;
    
    public const int    EXCHANGE_SUPPORT_COUNT   = 30;   //兑换满30个支持兑换一个钻石

    public const int    SUPPORT_NUMBER_LIMIT     = 5;
    /// <summary>
    /// Number of seconds between repeated ranking syncs, used as the InvokeRepeating period.
    /// </summary>
    public const float  RANKING_DATA_SYNC_INTERVAL = 30;
}
