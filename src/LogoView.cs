/*
 * Sets a 1920×1080 fullscreen resolution and starts Umeng analytics. After one second it loads
 * scene 3, but only when m_Illegal is assigned.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Umeng;


public class LogoView : MonoBehaviour {
	public IllegalTips m_Illegal;
	public LogoView() {
	}

	void Start() {
        Screen.SetResolution(1920, 1080, true);

		Analytics.StartWithAppKeyAndChannelId( "YOUR_UMENG_APP_KEY", "android Store");

		if( m_Illegal != null ) {
			StartCoroutine( Utils.DelayFunction( 1.0f, delegate() {
				SceneManager.LoadSceneAsync( 3 );
			} ) );
		}
	}
}
