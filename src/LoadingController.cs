/*
 * Runs the loading screen along one of two paths. On a reset, it fills the bar on a timer and
 * reloads scene 2 after restarting player data. Otherwise, it starts a BundleDownLoad2 and counts
 * LoadingDataComplete events. At 24 events it clears bundle data, initialises the player, adds the
 * default gun, sets the language and loads scene 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingController : MonoBehaviour {
	public Slider m_LoadingPrograss;
	int _LoadingCount;
	float _LoadingTimeDelta;
	bool _Working;


	public LoadingController() {
	}

	void Awake() {
		Singleton<DelegetManager>.Instance.LoadingDataComplete += new DelegetManager.OnLoadingDataComplete( CompleteLoading );
	}

	void OnDestroy() {
		Singleton<DelegetManager>.Instance.LoadingDataComplete -= new DelegetManager.OnLoadingDataComplete( CompleteLoading );
	}

	void Start() {
        if (Singleton<GlobalVariableManager>.Instance.m_ResetGame)
		{
			m_LoadingPrograss.value = 0.0f;
			// Adds 0.25 every half second from time 0, so a 0 to 1 bar is full after four calls,
			// before the coroutine's 2-second wait ends.
			InvokeRepeating("ChangePrograss", 0, 0.5f);
			StartCoroutine(RestartGame());
		}
		else
		{
			BundleDownLoad2 download = gameObject.GetComponent<BundleDownLoad2>();
			if( download == null )
			{
				download = gameObject.AddComponent<BundleDownLoad2>();
			}
            download.StartDownLoad();
			_Working = true;
		}
	}


	void Update() {
		if( _Working )
		{
            // Progress is events over 24, so 12 events give 0.5. The bar is written at most about
            // once every 0.1 seconds.
            float p = _LoadingCount / 24f;
			_LoadingTimeDelta += Time.deltaTime;
			if( _LoadingTimeDelta > 0.1f )
			{
				_LoadingTimeDelta = 0.0f;
                
                m_LoadingPrograss.value = p;
				if( _LoadingCount == 24 )
				{
					_Working = false;
					Singleton<BundleResources>.Instance.ClearData();
					Singleton<PlayerManager>.Instance.Init();
					Singleton<PlayerManager>.Instance.AddDefaultGun();
					CheckLanguage();
                    SceneManager.LoadSceneAsync( 2 );
				}
			}
		}
	}

    void CheckLanguage() {
		Singleton<PlayerManager>.Instance.Language = (int)Languages.LT_CN;
	}

	void CompleteLoading() {
		_LoadingCount++;
	}

	IEnumerator RestartGame() {
		yield return new WaitForSeconds( 2f );
		Singleton<PlayerManager>.Instance.RestartPlayerData();
		SceneManager.LoadScene( 2 );
	}

	void ChangePrograss() {
		m_LoadingPrograss.value += 0.25f;
	}
}
