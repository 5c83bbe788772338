/*
 * Shows one world-map node. RefreshMap sets it to Done, Fighting or locked from the boss waves the
 * player has passed, plays the matching Spine animation, and sets the label. BtnClick opens the
 * battle or shows a tip depending on that state. The node hides itself in Start unless m_IsBegin
 * is set, and the RefreshMap event shows it again.
 */
using UnityEngine;

public class MapController : MonoBehaviour
{
	public int m_MapID;
	public SkeletonAnimation m_BattleAnim;
	public UnityEngine.UI.Text m_WaveNumber;
	public UnityEngine.UI.Text m_WaveName;
	public GameObject m_Path;
	
	private enum MapState
	{
		None,
		Fighting,
		Done,
	}
	/// <summary>
	/// Stays None for a locked map, and BtnClick then shows tip 100006.
	/// </summary>
	private MapState _State;
	
	void Awake()
	{
		Singleton<DelegetManager>.Instance.RefreshMap 				+= RefreshMap;
	}
	
	void OnDestroy()
	{
		Singleton<DelegetManager>.Instance.RefreshMap 				-= RefreshMap;
	}
	
	void Start () 
	{
		if(Singleton<GlobalVariableManager>.Instance.m_IsBegin)
		{
			RefreshMap();
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}
	
	void RefreshMap()
	{
		gameObject.SetActive(true);
		if(m_Path != null)
		{
			m_Path.SetActive(true);
		}
		m_WaveNumber.text 	= string.Empty;
		string mapName 		= DataManager.MapDB.GetDataByNameByID<string>(m_MapID, "MapName");
		string waveName 	= string.Empty;
		string actionName 	= string.Empty;
		if(CheckFightDone(m_MapID))
		{
			actionName = DataManager.MapDB.GetDataByNameByID<string>(m_MapID, "FightDoneAction");
			_State = MapState.Done;
			waveName = DataManager.GetDocText(138);
		}
		else
		{
			// A map can be fought if it is map 1 (1 − 1 = 0) or all of the previous map's boss
			// waves are passed. For example, map 3 opens once map 2 is done.
			int fightingMap = m_MapID - 1;//the map before curMapID
			if(fightingMap == 0 || CheckFightDone(fightingMap))
			{
				// Read by field constant, unlike the name-based lookups around it.
				actionName = DataManager.MapDB.GetDataByFieldByID<string>(m_MapID, G_Map.FightingAction);
				_State = MapState.Fighting;
				RefreshWaveNumber();
				waveName = DataManager.GetDocText(137);
			}
			else
			{
				actionName = DataManager.MapDB.GetDataByNameByID<string>(m_MapID, "NoneFightAction");
				if(m_Path != null)
				{
					m_Path.SetActive(false);
				}
			}
		}
		if(!string.IsNullOrEmpty(actionName))
		{
			m_BattleAnim.state.SetAnimation(0, actionName, true);
		}
		// Locked maps leave waveName empty, so only the map name is shown.
		m_WaveName.text = string.Format("{0}{1}", mapName, waveName);
	}
	
	public void BtnClick()
	{
		if(_State == MapState.Fighting)
		{
			DelegetManager.DoOpenBattle(m_MapID);
		}
		else if(_State == MapState.Done)
		{
			TextTips.Show(this.transform, DataManager.GetDocText(100007), 1.5f);
		}
		else
		{
			TextTips.Show(this.transform, DataManager.GetDocText(100006), 1.5f);
		}
	}
	
	/// <summary>
	/// BossWaveID holds IDs separated by ';', and every one must be passed. Each part must parse as
	/// an integer, so an empty part such as after a trailing ';' throws.
	/// </summary>
	private bool CheckFightDone(int mapID)
	{
		string bossWaveIDStr 	= DataManager.MapDB.GetDataByNameByID<string>(mapID, "BossWaveID");
		string[] splitWaveStr 	= bossWaveIDStr.Split(';');
		bool done = true;
		for(int index = 0; index < splitWaveStr.Length; index ++)
		{
			int waveID = System.Convert.ToInt32(splitWaveStr[index]);
			if(!Singleton<PlayerManager>.Instance.PassWave(waveID))
			{
				done = false;
				break;
			}
		}
		return done;
	}
	
	private bool PassFirstBoss(int mapID)
	{
		string bossWaveIDStr 	= DataManager.MapDB.GetDataByNameByID<string>(mapID, "BossWaveID");
		string[] splitWaveStr 	= bossWaveIDStr.Split(';');
		bool done = false;
		// Split always returns at least one element, so only the first boss wave decides the
		// result.
		if(splitWaveStr.Length > 0)
		{
			int waveID = System.Convert.ToInt32(splitWaveStr[0]);
			return Singleton<PlayerManager>.Instance.PassWave(waveID);
		}
		return done;
	}
	
	/// <summary>
	/// Finds the first boss wave not yet passed and reads its Path2 monster list. It returns the
	/// WalkAction of the first non-empty monster's actor, or an empty string when all are passed or
	/// the path is empty.
	/// </summary>
	private string GetFightBossAction()
	{
		string bossWaveIDStr 	= DataManager.MapDB.GetDataByNameByID<string>(m_MapID, "BossWaveID");
		string[] splitWaveStr 	= bossWaveIDStr.Split(';');
		int showBossWaveID 		= 0;
		for(int index = 0; index < splitWaveStr.Length; index ++)
		{
			int waveID = System.Convert.ToInt32(splitWaveStr[index]);
			if(!Singleton<PlayerManager>.Instance.PassWave(waveID))
			{
				showBossWaveID = waveID;
				break;
			}
		}
		if(showBossWaveID > 0)
		{
			string bossPath = DataManager.WaveDB.GetDataByNameByID<string>(showBossWaveID, "Path2");
			if(!string.IsNullOrEmpty(bossPath))
			{
				string[] monsterIDStrs = bossPath.Split(';');
				foreach(string idStr in monsterIDStrs)
				{
					if(!string.IsNullOrEmpty(idStr))
					{
						int monsterID 		= System.Convert.ToInt32(idStr);
						int actorID 		= DataManager.MonsterDB.GetDataByNameByID<int>(monsterID, "ActorID");
						return DataManager.ActorDB.GetDataByNameByID<string>(actorID, "WalkAction");
					}
				}
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// If the passed wave is inside this map's range, the result is its WaveIndex plus waveMax ×
	/// (m_MapID − 1): WaveIndex 4, waveMax 10 and map 3 give 24. Past endWaveID it is waveMax ×
	/// m_MapID, which is 30 here. Otherwise it is 0.
	/// </summary>
	private void RefreshWaveNumber()
	{
		int startWaveID = DataManager.MapDB.GetDataByNameByID<int>(m_MapID, "StartWaveID");
		int endWaveID 	= DataManager.MapDB.GetDataByNameByID<int>(m_MapID, "EndWaveID");
		int waveMax 	= DataManager.MapDB.GetDataByNameByID<int>(m_MapID, "WaveMaxNum");
		int passMaxWaveID= Singleton<PlayerManager>.Instance.PassMaxWaveID;//已经通过的最大波次
		int waveNumber = 0;
		if(passMaxWaveID > 0)
		{
			if(passMaxWaveID >= startWaveID && passMaxWaveID <= endWaveID)
			{
				int curWaveNumber = DataManager.WaveDB.GetDataByNameByID<int>(passMaxWaveID, "WaveIndex");
				waveNumber 		  = curWaveNumber + (waveMax * (m_MapID-1));
			}
			else if(passMaxWaveID >= endWaveID)
			{
				waveNumber = (waveMax * m_MapID);
			}
		}
		m_WaveNumber.text = string.Format("{0}", waveNumber);
	}
}
