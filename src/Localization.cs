/// <summary>
/// Texts shown by the scripts and the names of the analytics events they report.
/// </summary>
public static class Localization
{
	public static readonly string L_NET_ERROR = "网络连接失败，请检查网络";
	public static readonly string L_NOTLOGIN = "请先登录";
	public static readonly string L_UPLOAD_FAILED = "上传失败，请重试";
	public static readonly string L_NOT_IN_CHARTS = "未上榜";
	public static readonly string L_BIG_RECRUIT_FREE = "免费";
	public static readonly string L_GOLD_NAME = "金币";
	public static readonly string L_ZOMBIE_TD = "僵尸塔防";
	public static readonly string L_ZOMBIE_TD_GAME_TIME = "游戏时长";
	public static readonly string L_ZOMBIE_TD_GAME_TIMES = "游戏次数";
	public static readonly string L_ZOMBIE_TD_PAY_GOLD = "消耗金币";
}
