/*
 * Holds one monster's stats, skill settings and animation names, filled in by Init from two
 * tables: the monster row for its id, and the actor row whose id that monster row gives. After
 * Init, CurHp equals Hp, State is live and Direction is 1. Speed turns BaseSpeed and AddSpeed into
 * a clamped value. The action methods choose mounted or plain animation names from MonsterType and
 * FallDown. HasSkillGroupID reports whether any skill group is set.
 */
using UnityEngine;

public class Monster
{
	public int ID;
	public string Name;

	public string SkillAction;
	public string PrepareSkillAction;
	public string DeathSkillAction;

	private string _WalkAction;
	private string _IdleAction;
	private string _DeathAction;

    private string _MountWalkAction;
    private string _MountIdleAction;
    private string _MountDeathAction;

	public int CurHp;
	public int Hp;
	public int BaseSpeed;
    public int AddSpeed;

	public MonsterTypes MonsterType;

	public string DropItemGroup;
	public string DropNumber;

	public int Distance;
	public int Direction;
	public int HpBarLength;

    public MonsterStates State;

	public int SkillGroupDeath;
	public int SkillGroupTime;
	public int SkillGroupArea;
	public int SkillGroupHpPer;

	public bool UseSkillDeath;
	public int UseSkillTime;
	public string UseSkillArea;
	public string UseSkillNum;
	public int UseSkillHpPer;

    public bool FallDown;
    public int AddSpeedPercent;

    public int AddAnger;

    public string Music;

	public Monster()
	{

	}

	/// <summary>
	/// Call this before reading any field. The actor id is looked up first because the animation
	/// names, HpBarLength and the death music come from the actor table, not the monster table.
	/// </summary>
	public void Init(int id)
	{
		ID = id;
        State = MonsterStates.MS_Live;

		int actorId = DataManager.MonsterDB.GetDataByNameByID<int>(ID, "ActorID");

		_WalkAction = DataManager.ActorDB.GetDataByNameByID<string>(actorId, "WalkAction");
		_IdleAction = DataManager.ActorDB.GetDataByNameByID<string>(actorId, "IdleAction");
		_DeathAction = DataManager.ActorDB.GetDataByNameByID<string>(actorId, "DeathAction");
		PrepareSkillAction = DataManager.ActorDB.GetDataByNameByID<string>(actorId, "PrepareSkillAction");
		SkillAction = DataManager.ActorDB.GetDataByNameByID<string>(actorId, "UseSkillAction");
		DeathSkillAction = DataManager.ActorDB.GetDataByNameByID<string>(actorId, "DeathSkillAction");

        _MountWalkAction = DataManager.ActorDB.GetDataByNameByID<string>(actorId, "MountWalkAction");
        _MountIdleAction = DataManager.ActorDB.GetDataByNameByID<string>(actorId, "MountIdleAction");
        _MountDeathAction = DataManager.ActorDB.GetDataByNameByID<string>(actorId, "MountDeathAction");

		HpBarLength = DataManager.ActorDB.GetDataByNameByID<int>(actorId, "HpBarLength");

        Music = DataManager.ActorDB.GetDataByNameByID<string>(actorId, "DeathMusic");

		SkillGroupDeath	= DataManager.MonsterDB.GetDataByNameByID<int>(ID, "SkillGroupDeath");
		SkillGroupTime	= DataManager.MonsterDB.GetDataByNameByID<int>(ID, "SkillGroupTime");
		SkillGroupArea	= DataManager.MonsterDB.GetDataByNameByID<int>(ID, "SkillGroupArea");
		SkillGroupHpPer	= DataManager.MonsterDB.GetDataByNameByID<int>(ID, "SkillGroupHpPer");

		// The table stores this flag as an int, and only the value 1 counts as true.
		UseSkillDeath = (DataManager.MonsterDB.GetDataByNameByID<int>(ID, "UseSkillDeath") == 1);
		UseSkillTime = DataManager.MonsterDB.GetDataByNameByID<int>(ID, "UseSkillTime");
		UseSkillArea = DataManager.MonsterDB.GetDataByNameByID<string>(ID, "UseSkillArea");
		UseSkillNum = DataManager.MonsterDB.GetDataByNameByID<string>(ID, "UseSkillNum");
		UseSkillHpPer	= DataManager.MonsterDB.GetDataByNameByID<int>(ID, "UseSkillHpPer");

		Name = DataManager.MonsterDB.GetDataByNameByID<string>(ID, "MonsterName");
		Hp = DataManager.MonsterDB.GetDataByNameByID<int>(ID, "MonsterHP");
		BaseSpeed = DataManager.MonsterDB.GetDataByNameByID<int>(ID, "MonsterSpeed");
		MonsterType = (MonsterTypes)DataManager.MonsterDB.GetDataByNameByID<int>(ID, "MonsterType");
		DropItemGroup = DataManager.MonsterDB.GetDataByNameByID<string>(ID, "DropItemGroup");
		DropNumber = DataManager.MonsterDB.GetDataByNameByID<string>(ID, "DropNumber");
		Distance = DataManager.MonsterDB.GetDataByNameByID<int>(ID, "MonsterDistance");
        AddSpeedPercent = DataManager.MonsterDB.GetDataByNameByID<int>(ID, "AddSpeedPercent");
        AddAnger = DataManager.MonsterDB.GetDataByNameByID<int>(ID, "AddAnger");

		Direction = 1;
		// Each call to Init resets current hp to full.
		CurHp = Hp;

        // Cleared so that a mount starts out using its mounted actions.
        FallDown = false;
	}

    public int Speed
    {
        get
        {
            // AddSpeed is subtracted, so a larger AddSpeed gives a smaller result. The result is
            // then clamped to 300..6000. For example, BaseSpeed 500 with AddSpeed 400 gives 100,
            // which is raised to 300. BaseSpeed 8000 with AddSpeed 0 is cut to 6000.
            int speed = BaseSpeed - AddSpeed;
            if (speed > 6000)
            {
                speed = 6000;
            }
            if (speed < 300)
            {
                speed = 300;
            }

            return speed;
        }
    }

    public string WalkAction()
    {
        // A mount uses its mounted walk until FallDown is set. Any other type, or a mount that has
        // fallen, gets the plain walk.
        if (MonsterType == MonsterTypes.MT_Mount && !FallDown)
        {
            return _MountWalkAction;
        }

        return _WalkAction;
    }

    public string IdleAction()
    {
        if (MonsterType == MonsterTypes.MT_Mount && !FallDown)
        {
            return _MountIdleAction;
        }

        return _IdleAction;
    }

    public string DeathAction()
    {
        // Uses the same rule as WalkAction, so a fallen mount plays the plain death.
        if (MonsterType == MonsterTypes.MT_Mount && !FallDown)
        {
            return _MountDeathAction;
        }

        return _DeathAction;
    }

    public string MountDeathAction()
    {
        // Unlike DeathAction, this returns the mounted death name whatever the type or FallDown
        // state.
        return _MountDeathAction;
    }

	public bool HasSkillGroupID()
	{
		// Any positive group id counts as set; zero or negative values in all four fields mean no
		// skill group.
		if (SkillGroupArea > 0 || SkillGroupDeath > 0 || SkillGroupHpPer > 0 || SkillGroupTime > 0)
		{
			return true;
		}

		return false;
	}
}
