/*
 * Holds one gun pipe's configuration as public fields, filled by Init from two data tables keyed
 * by the same ID. Display text and the icon come from DataManager.ItemDB, while shooting, attack
 * area, bullet, effect and animation settings come from DataManager.GunPipeDB. The constructor
 * sets nothing, so every field keeps its default of 0, null or false until Init runs. Callers must
 * construct the object and then call Init before reading any field.
 */
using UnityEngine;

public class GunPipe {
	public int ID;
	public string Name;
	public string Icon;
	public string Description;
	public int ShootBulletNum;
	public int ShootDistance;
	public GunUnlockTypes UnlockType;
	public ShootTypes ShootType;
	public int TrapID;
	public int ChainNumber;
	public int ShootColumn;
	public int UnlockWave;
	public int Param1;
	public int Param2;
	public string AttackAreaIcon;
	public int AttackAreaStart;
	public int AttackAreaAngle;
	public int AttackAreaRadius;
	public string DropGroups;
	public int BulletSpeed;
	public string BulletIcon;
	public int BulletFrameNum;
	public int BulletFrameFPS;
	public string SputterEffect;
	public string AttackEffect1;
	public string AttackEffect2;
	public bool HasBulletTail;
	public bool BulletCanDestroy;
	public int SputterRadius;
	public int SputterBuffID;
	public string IdleAction;
	public string ShootAction;
	public string DamageAction;
	public GunRotates GunRotation;


	public GunPipe() {
	}

	/// <summary>
	/// Each field is read by column name from its table, so renaming a column affects only the
	/// matching line here. Calling Init again with another ID overwrites every field this method
	/// sets.
	/// </summary>
	public void Init( int id ) {
		ID = id;
		Name = DataManager.ItemDB.GetDataByNameByID<string>( ID, "ItemName" );
		Icon = DataManager.ItemDB.GetDataByNameByID<string>( ID, "ItemIcon" );
		Description = DataManager.ItemDB.GetDataByNameByID<string>( ID, "ItemDescription" );
		ShootBulletNum = DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "ShootBulletNum" );
		ShootDistance = DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "ShootDistance" );
		// Enum fields are stored as ints in the table and cast directly. A C# cast accepts any
		// int, so a value with no matching enum member still loads without error.
		UnlockType = (GunUnlockTypes)DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "UnlockType" );
		ShootType = (ShootTypes)DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "ShootType" );
		TrapID = DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "TrapID" );
		ChainNumber = DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "ChainNumber" );
		ShootColumn = DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "ShootColumn" );
		Param1 = DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "Param1" );
		Param2 = DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "Param2" );
		GunRotation = (GunRotates)DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "GunRotation" );
		AttackAreaIcon = DataManager.GunPipeDB.GetDataByNameByID<string>( ID, "AttackAreaIcon" );
		AttackAreaStart = DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "AttackAreaStart" );
		AttackAreaAngle = DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "AttackAreaAngle" );
		AttackAreaRadius = DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "AttackAreaRadius" );
		DropGroups = DataManager.GunPipeDB.GetDataByNameByID<string>( ID, "DropGroups" );
		BulletSpeed = DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "BulletSpeed" );
		// True only when the BulletDestroy column holds 0; any other value, such as 1, gives
		// false.
		BulletCanDestroy = DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "BulletDestroy" ) == 0;
		BulletIcon = DataManager.GunPipeDB.GetDataByNameByID<string>( ID, "BulletIcon" );
		SputterEffect = DataManager.GunPipeDB.GetDataByNameByID<string>( ID, "SputterEffect" );
		AttackEffect1 = DataManager.GunPipeDB.GetDataByNameByID<string>( ID, "AttackEffect1" );
		AttackEffect2 = DataManager.GunPipeDB.GetDataByNameByID<string>( ID, "AttackEffect2" );
		// Unlike BulletCanDestroy, this is true only for exactly 1, so 0 or 2 both give false.
		HasBulletTail = DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "HasBulletTail" ) == 1;
		SputterRadius = DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "SputterRadius" );
		// The field name and the column name differ here: SputterBuffID reads the SputterBuff
		// column.
		SputterBuffID = DataManager.GunPipeDB.GetDataByNameByID<int>( ID, "SputterBuff" );
		IdleAction = DataManager.GunPipeDB.GetDataByNameByID<string>( ID, "IdleAction" );
		ShootAction = DataManager.GunPipeDB.GetDataByNameByID<string>( ID, "ShootAction" );
		DamageAction = DataManager.GunPipeDB.GetDataByNameByID<string>( ID, "DamageAction" );
		// Frame count and frame rate come from the BullectIconFrame and BullectIconFPS columns,
		// spelled as they stand in the table.
		BulletFrameNum = DataManager.GunPipeDB.GetDataByNameByID<int>(ID, "BullectIconFrame");
		BulletFrameFPS = DataManager.GunPipeDB.GetDataByNameByID<int>(ID, "BullectIconFPS");
	}
}
