/*
 * A popup that holds a gun ID. Opening the buff screen first makes it the selected gun when the ID
 * is above 0, and either button destroys the popup.
 */
using UnityEngine;

public class GunUnlockBuffController : MonoBehaviour {
	int _GunID;


	public GunUnlockBuffController() {
	}

	public void SetData( int gunID ) {
		_GunID = gunID;
	}

	public void CloseUI() {
		Destroy( gameObject );
	}

	public void OpenBuffUI() {
		if( _GunID > 0 ) {
			Singleton<GlobalVariableManager>.Instance.m_SelectedGunID = _GunID;
			DelegetManager.DoOpenGunBuff();
		}
		Destroy( gameObject );
	}
}
