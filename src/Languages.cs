/// <summary>
/// PlayerManager.Language: 1 shows Content_zh, 2 Content_en.
/// </summary>
public enum Languages
{
	LT_CN = 1,
	LT_EN = 2,
}
