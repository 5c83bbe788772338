/*
 * Panel that slides up from y −1000 to show a map's name and the player's wave progress on it,
 * then raises PopEnterBattle once it is in place. CloseUI slides it back down before destroying
 * it, while a CloseBattle event destroys it at once. EnterBattle sets m_nextScene to 1, loads
 * build scene 4 asynchronously and frees unused assets.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EnterBattleController : MonoBehaviour
{
		public Text m_BattleName;
		public Text m_BattleNum;
		public GameObject m_FireEffect;
		
		private float m_OffsetY = -1000f;

		void Awake ()
		{
				Singleton<DelegetManager>.Instance.CloseBattle += CloseBattle;
		}
		
		void OnDestroy ()
		{
				Singleton<DelegetManager>.Instance.CloseBattle -= CloseBattle;
		}

		void OnEnable ()
		{
				// A new fire effect is added every time the panel is enabled.
				GameObject obj = Utils.CreatePrefab (m_FireEffect, transform);
				obj.transform.localPosition = new Vector3 (-230, -200f, 0);
		}

		public void SetData (int mapID)
		{
				transform.localPosition = new Vector3 (0, m_OffsetY, 0);
				m_BattleName.text = DataManager.MapDB.GetDataByNameByID<string> (mapID, "MapName");
				int startWaveID = DataManager.MapDB.GetDataByNameByID<int> (mapID, "StartWaveID");
				int endWaveID = DataManager.MapDB.GetDataByNameByID<int> (mapID, "EndWaveID");
				int waveMaxNumber = DataManager.MapDB.GetDataByNameByID<int> (mapID, "WaveMaxNum");
				int lastWaveID = Singleton<PlayerManager>.Instance.PassMaxWaveID;
				int number = 0;
				// The progress number counts earlier maps as full; e.g. mapID 3, 10 waves per map,
				// wave index 4 gives 4 + 10*2 = 24, and a finished map 3 gives 10*3 = 30.
				if (lastWaveID > 0) {
						// A best wave equal to endWaveID takes this first branch; a best wave of 0
						// or below, or one before this map's range, shows 0.
						if (lastWaveID >= startWaveID && lastWaveID <= endWaveID) { 
								int index = DataManager.WaveDB.GetDataByNameByID<int> (lastWaveID, "WaveIndex");
								number = index + waveMaxNumber * (mapID - 1);
						} else if (lastWaveID >= endWaveID) {
								number = waveMaxNumber * mapID;
						}
				}
		
		
				m_BattleNum.text = string.Format (DataManager.GetDocText (16), number);
				Tweener tween = transform.DOLocalMoveY (0, 0.2f).SetEase (Ease.Linear);
				tween.OnComplete (() => {
						DelegetManager.DoPopEnterBattle ();
				});
		}
	
		public void CloseUI ()
		{
				Tweener tween = transform.DOLocalMoveY (m_OffsetY, 0.2f).SetEase (Ease.Linear);
				tween.OnComplete (() => {
						Destroy (gameObject);
				});
		}

		public void EnterBattle ()
		{
				//百战模式需要标记
				Singleton<GlobalVariableManager>.Instance.m_nextScene = 1;
				SceneManager.LoadSceneAsync (4);
				Resources.UnloadUnusedAssets ();
				System.GC.Collect ();
		}

		void CloseBattle ()
		{
				Destroy (gameObject);
		}
}
