/*
 * Builds the gun selection list by creating one GunSelectCellController cell per gun in the
 * player's sorted package. It holds the shared m_StopWorking counter raised while the list is
 * open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GunSelectUIController : MonoBehaviour {
	public GameObject m_GunCellPrefab;
	public GameObject m_PrefabParent;

	List<int> _GunList;


	public GunSelectUIController() {
	}

	void Awake() {
		// Paired with the decrement in OnDestroy. LoseTipsController uses the same counter, so
		// each overlay must undo exactly its own increment.
		Singleton<GlobalVariableManager>.Instance.m_StopWorking++;
	}

	void OnDestroy() {
		Singleton<GlobalVariableManager>.Instance.m_StopWorking--;
		DelegetManager.DoHideToolTips();
	}

	void Start() {
		_GunList = Singleton<PlayerManager>.Instance.GetGunPackageSortIDList();
		for( int i = 0, imax = _GunList.Count; i < imax; i++ ) {
			GunModel model = Singleton<PlayerManager>.Instance.GetGunByID( _GunList[i] );
			int unlockLevel = DataManager.GunPipeDB.GetDataByNameByID<int>( model.ID, "OpenBuffLevel" );
			// 如果是上阵抽取武器 && 当前等级 < 解锁等级
			if( Singleton<GlobalVariableManager>.Instance.m_DownBarSelectIndex == UITypes.UIT_GunBuffSelect
				&& model.CurLevel < unlockLevel ) {
				continue;
			}
			// A skipped gun gets no cell at all, rather than a hidden one.
			GameObject go = Utils.CreatePrefab( m_GunCellPrefab, m_PrefabParent.transform );
			GunSelectCellController controller = go.GetComponent<GunSelectCellController>();
			controller.SetData( model );
		}
	}
}
