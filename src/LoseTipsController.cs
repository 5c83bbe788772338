/*
 * An overlay that pauses play through the shared m_StopWorking counter, disabling grid swipes and
 * particles until the last such overlay closes. Both buttons raise the summary end event first.
 */
using UnityEngine;

public class LoseTipsController : MonoBehaviour {
	public LoseTipsController() {
	}

	void Awake() {
		Singleton<GlobalVariableManager>.Instance.m_StopWorking++;
		Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = false;
		DelegetManager.DoShowParticle( false );
	}

	void OnDestroy() {
		Singleton<GlobalVariableManager>.Instance.m_StopWorking--;
		// Restores swipes and particles only when the counter reaches zero, so another open
		// overlay keeps things paused.
		if( Singleton<GlobalVariableManager>.Instance.m_StopWorking <= 0 ) {
			DelegetManager.DoShowParticle( true );
			Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = true;
		}
	}

	public void CloseUI() {
		DelegetManager.DoSummaryEnd();
		Destroy( gameObject );
	}

	public void OpenShop() {
		DelegetManager.DoSummaryEnd();
		DelegetManager.DoOpenShop( ShopTypes.ST_GunShop );
		Destroy( gameObject );
	}
}
