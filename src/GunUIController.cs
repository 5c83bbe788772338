/*
 * Shows one GunCellController per gun in the player's used list. The list is rebuilt on enable and
 * whenever either gun refresh event fires.
 */
using System.Collections.Generic;
using UnityEngine;

public class GunUIController : MonoBehaviour {
	public GameObject m_GunCellPrefab;
	public GameObject m_PrefabParent;

	List<int> _GunList;


	public GunUIController() {
	}

	void Awake() {
		Singleton<DelegetManager>.Instance.RefreshGun += new DelegetManager.OnRefreshGun( RefreshGun );
		Singleton<DelegetManager>.Instance.RefreshGunNew += new DelegetManager.OnRefreshGunNew( RefreshGun );
	}

	void OnDestroy() {
		// Removing a new delegate instance works because C# delegates compare equal by target and
		// method, which detaches the handler added in Awake.
		Singleton<DelegetManager>.Instance.RefreshGun -= new DelegetManager.OnRefreshGun( RefreshGun );
		Singleton<DelegetManager>.Instance.RefreshGunNew -= new DelegetManager.OnRefreshGunNew( RefreshGun );
	}

	void OnEnable() {
		RefreshGun();
	}

	void RefreshGun() {
		_GunList = Singleton<PlayerManager>.Instance.GetGunUsedList();
		int gunSlotCount = _GunList.Count;
		GunCellController[] gunCells = Utils.GetGameObjectFromParent<GunCellController>( m_GunCellPrefab, m_PrefabParent, gunSlotCount );
		// gunCells is indexed by the same i as _GunList, so the helper must return at least
		// gunSlotCount cells.
		for( int i = 0; i < _GunList.Count; i++ ) {
			gunCells[i].SetData( _GunList[i] );
		}
	}
}
