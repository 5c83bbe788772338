/// <summary>
/// Unit of a shortened gold number; Utils picks it as (digits-1)/3.
/// </summary>
public enum GoldUnit
{
	GU_None = 0,
	GU_K = 1,
	GU_M = 2,
	GU_B = 3,
	GU_T = 4,
	GU_aa = 5,
	GU_bb = 6,
	GU_cc = 7,
}
