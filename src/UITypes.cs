/// <summary>
/// Panel open under the bottom bar. value >> 8 is the 1-based tab it highlights; 0 = no panel.
/// UI_SuGarBlastLh is the start value: no panel open.
/// </summary>
public enum UITypes
{
	UIT_None = 0,
	UIT_Gun = 0x100,
	UIT_GunFormation = 0x200,
	UIT_Strength = 0x300,
	UIT_Shop = 0x400,
	UIT_GunBuff = 0x301,
	UIT_GunBuffSelect = 0x302,
	UIT_TrainStone = 0x303,
	UIT_TrainStoneSelect = 0x304,
	UI_SuGarBlastLh = UIT_None,
}
