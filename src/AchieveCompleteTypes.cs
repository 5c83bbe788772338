/// <summary>
/// 成就/每日任务完成条件类型 (Achievement.CompleteType, DailyTask.CompleteType).
/// AT_PassWave is 1: the one type counted per stage (AchievementCellController treats CompleteType 1 so);
/// its progress is 1 once the wave in the row's Param1 is passed.
/// </summary>
public enum AchieveCompleteTypes
{
	AT_PassWave = 1,
	AT_GunCount = 2,
	AT_KillMonsterCount = 3,
	AT_LevelUp = 4,
	AT_TrainStoneCount = 5,
	AT_RandomBuffCount = 6,
	AT_CostDiamondCount = 7,
	AT_Merge64Count = 8,
	AT_Merge128Count = 9,
	AT_Merge256Count = 10,
	AT_Merge512Count = 11,
	AT_Merge1024Count = 12,
	AT_Merge2048Count = 13,
	AT_ClickDevilCount = 14,
}
