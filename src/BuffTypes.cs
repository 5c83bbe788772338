/// <summary>
/// Buff.BuffType. The five element attacks are 1..5 (ElementType-1 is a sprite index);
/// each element rate is its element plus 10 (11..15).
/// </summary>
public enum BuffTypes
{
	BT_IceAttack = 1,
	BT_BrunAttack = 2,
	BT_ThunderAttack = 3,
	BT_PoisonAttack = 4,
	BT_WoodAttack = 5,
	BT_Attack = 6,
	BT_CritRate = 7,
	BT_MonsterDoubleDrop = 8,
	BT_IceAttackRate = 11,
	BT_BrunAttackRate = 12,
	BT_ThunderAttackRate = 13,
	BT_PoisonAttackRate = 14,
	BT_WoodAttackRate = 15,
	BT_AttackRate = 16,
}
