/// <summary>
/// 枪械
/// </summary>
public class Gun : Item
{
	/// <summary>
	/// 初始化
	/// </summary>
	public new void Init(int id)
	{
		// Item.Init is hidden with new, not overridden, so a Gun held as an Item runs only the
		// base Init and none of these reads happen.
		base.Init (id);
		// Every field below is read by ID from the gun table, so ID must already hold the table
		// key before this line; base Init shown here sets nothing.
		ShootBulletNum = DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "ShootBulletNum");
		ShootDistance = DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "ShootDistance");
		UnlockType = (GunUnlockTypes)DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "UnlockType");
		ShootType = (ShootTypes)DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "ShootType");
		TrapID = DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "TrapID");
		ChainNumber = DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "ChainNumber");
		ShootColumn = DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "ShootColumn");
		Param1 = DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "Param1");
		Param2 = DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "Param2");
		GunRotation = (GunRotates)DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "GunRotation");

		AttackAreaStart = DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "AttackAreaStart");
		AttackAreaAngle = DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "AttackAreaAngle");
		AttackAreaRadius = DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "AttackAreaRadius");
		DropGroups = DataManager.GunPipeDB.GetDataByNameByID<string> (ID, "DropGroups");
		BulletSpeed = DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "BulletSpeed");
		// The flag is inverted: a BulletDestroy value of 0 means the bullet can be destroyed, and
		// any other value means it cannot.
		BulletCanDestroy = (DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "BulletDestroy") == 0);
		BulletIcon = DataManager.GunPipeDB.GetDataByNameByID<string> (ID, "BulletIcon");
		SputterEffect = DataManager.GunPipeDB.GetDataByNameByID<string> (ID, "SputterEffect");
		AttackEffect1 = DataManager.GunPipeDB.GetDataByNameByID<string> (ID, "AttackEffect1");
		AttackEffect2 = DataManager.GunPipeDB.GetDataByNameByID<string> (ID, "AttackEffect2");
		// Unlike BulletDestroy, only an exact 1 turns the tail on; 0, 2 or any other value leaves
		// it off.
		HasBulletTail = (DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "HasBulletTail") == 1);

		SputterRadius = DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "SputterRadius");
		SputterBuffID = DataManager.GunPipeDB.GetDataByNameByID<int> (ID, "SputterBuff");
		IdleAction = DataManager.GunPipeDB.GetDataByNameByID<string> (ID, "IdleAction");
		ShootAction = DataManager.GunPipeDB.GetDataByNameByID<string> (ID, "ShootAction");
		DamageAction = DataManager.GunPipeDB.GetDataByNameByID<string> (ID, "DamageAction");

		// Quality is the one field read from the item table rather than the gun table, so the gun
		// ID must exist in both tables.
		Quality = DataManager.ItemDB.GetDataByNameByID<int> (ID, "Quality");
	}
	/// <summary>
	/// 开炮一次的子弹数量
	/// </summary>
	public int ShootBulletNum;
	/// <summary>
	/// 射程距离
	/// </summary>
	public int ShootDistance;
	/// <summary>
	/// 解锁类型
	/// </summary>
	public GunUnlockTypes UnlockType;
	/// <summary>
	/// 攻击类型
	/// </summary>
	public ShootTypes ShootType;
	/// <summary>
	/// 陷阱ID，放置该陷阱，就会自动解锁枪支
	/// </summary>
	public int TrapID;
	/// <summary>
	/// 连锁次数，当ShootType==ST_Chain是有效
	/// </summary>
	public int ChainNumber;
	/// <summary>
	/// 攻击列数，当ShootType==ST_OneColumn是有效
	/// </summary>
	public int ShootColumn;
	/// <summary>
	/// 解锁波次
	/// </summary>
	public int UnlockWave;
	/// <summary>
	/// 参数1，有不同魔法用途不同
	/// </summary>
	public int Param1;
	/// <summary>
	/// 参数2，有不同魔法用途不同
	/// </summary>
	public int Param2;
	/// <summary>
	/// 攻击范围夹角起点
	/// </summary>
	public int AttackAreaStart;
	/// <summary>
	/// 攻击范围夹角角度
	/// </summary>
	public int AttackAreaAngle;
	/// <summary>
	/// 攻击范围半径长度
	/// </summary>
	public int AttackAreaRadius;
	/// <summary>
	/// 掉落组（填的是掉落组ID，多个掉落组用;分隔）
	/// </summary>
	public string DropGroups;
	/// <summary>
	/// 子弹飞行速度
	/// </summary>
	public int BulletSpeed;
	/// <summary>
	/// 子弹小图标名称
	/// </summary>
	public string BulletIcon;
	/// <summary>
	/// 飞溅特效名称
	/// </summary>
	public string SputterEffect;
	/// <summary>
	/// 攻击特效1名称
	/// </summary>
	public string AttackEffect1;
	/// <summary>
	/// 攻击特效2名称
	/// </summary>
	public string AttackEffect2;
	/// <summary>
	/// 子弹后面是否有粒子拖尾
	/// </summary>
	public bool HasBulletTail;
	/// <summary>
	/// 子弹是否能撞毁
	/// </summary>
	public bool BulletCanDestroy;
	/// <summary>
	/// 飞溅半径
	/// </summary>
	public int SputterRadius;
	/// <summary>
	/// 飞溅BufferID
	/// </summary>
	public int SputterBuffID;
	/// <summary>
	/// 炮台空闲动作
	/// </summary>
	public string IdleAction;
	/// <summary>
	/// 炮台攻击动作
	/// </summary>
	public string ShootAction;
	/// <summary>
	/// 炮台受攻击动作
	/// </summary>
	public string DamageAction;
	/// <summary>
	/// 炮台需要旋转类型
	/// </summary>
	public GunRotates GunRotation;
	/// <summary>
	/// 品质
	/// </summary>
	public int Quality;
}

/// <summary>
/// 物品
/// </summary>
public class Item
{
	/// <summary>
	/// 初始化
	/// </summary>
	public void Init(int id)
	{
	}
	/// <summary>
	/// 物品物品ID
	/// </summary>
	public int ID;
	/// <summary>
	/// 物品名称
	/// </summary>
	public string ItemName;
	/// <summary>
	/// 物品图标
	/// </summary>
	public string ItemIcon;
	/// <summary>
	/// 物品的描述
	/// </summary>
	public string Description;
	/// <summary>
	/// 可堆叠
	/// </summary>
	public bool OverLap;
	/// <summary>
	/// 最大个数，如果可以堆叠，否则为1
	/// </summary>
	public int MaxNum;
	/// <summary>
	/// 售出可得格子数
	/// </summary>
	public int SoldGrid;
	/// <summary>
	/// 物品类型
	/// </summary>
	public ItemTypes ItemType;
}

/// <summary>
/// 宝石
/// </summary>
public class Stone : Item
{
	/// <summary>
	/// 初始化
	/// </summary>
	public new void Init(int id)
	{
		// Item.Init shown here is empty, so none of the stone fields are filled by this call.
		base.Init (id);
	}
	/// <summary>
	/// 最大等级
	/// </summary>
	public int MaxLevel;

	/// <summary>
	/// 合成storn经验
	/// </summary>
	public int InitExp;

	/// <summary>
	/// 品质
	/// </summary>
	public int Quality;

	/// <summary>
	/// 符文效果
	/// </summary>
	public string BuffArray;

	/// <summary>
	/// 效果升级增加
	/// </summary>
	public int EffectUpdateAdd;

	/// <summary>
	/// 最大合成个数
	/// </summary>
	public int LimitNum;

	/// <summary>
	/// 合成金豆
	/// </summary>
	public int ComposeGold;
}
