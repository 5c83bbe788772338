/*
 * Keeps the player's energy and anger counters, copies them to PlayerManager and
 * GlobalVariableManager, and draws the anger bar with a fire effect when anger is full. Start
 * fills energy to its 7200 cap, loads anger from PlayerManager, and then either opens the
 * buy-energy prompt under the Guide object or starts the battle. Anger then grows by 40 about once
 * a second in Update and also changes through DelegetManager events; the 2048 handlers look up
 * amounts by tile number in EnergyDB. Handlers are attached in OnEnable and detached in OnDisable,
 * so a disabled bar ignores those events.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class EnergyBarController : MonoBehaviour
{
		public GameObject m_TxFirePrefab;
		public Text m_AngerNumber;
		public Image m_AngerBar;
		public GameObject m_BoomEffect;
		public GameObject m_AddAngerEffect;
		public GameObject m_BuyEnergyPrefab;

		private int _CurEnergy; //当前体力
		private int _MaxEnergy; //最大体力

		private int _CurAnger; //当前怒气
		private int _MaxAnger; //最大怒气

		/// <summary>
		/// Seconds of frame time gathered since anger last grew.
		/// </summary>
		private float _AngerDelta = 0; //累计时间
		/// <summary>
		/// Seconds that must pass before the next timed anger gain.
		/// </summary>
		private float _AngerStep = 1; //增加怒气的间隔

		private GameObject _FireObj;

		void OnEnable ()
		{
				Singleton<DelegetManager>.Instance.ClearAnger += ClearAnger;
				Singleton<DelegetManager>.Instance.AddEnergy += AddCurEnergy;
				Singleton<DelegetManager>.Instance.AddAnger += AddCurAnger;
				Singleton<DelegetManager>.Instance.AddAngerBy2048 += AddAngerBy2048;
				Singleton<DelegetManager>.Instance.AddEnergyBy2048 += AddEnergyBy2048;
				Singleton<DelegetManager>.Instance.ShowParticle += HandleShowParticle;
		}

		void OnDisable ()
		{
				Singleton<DelegetManager>.Instance.ClearAnger -= ClearAnger;
				Singleton<DelegetManager>.Instance.AddEnergy -= AddCurEnergy;
				Singleton<DelegetManager>.Instance.AddAnger -= AddCurAnger;
				Singleton<DelegetManager>.Instance.AddAngerBy2048 -= AddAngerBy2048;
				Singleton<DelegetManager>.Instance.AddEnergyBy2048 -= AddEnergyBy2048;
				Singleton<DelegetManager>.Instance.ShowParticle -= HandleShowParticle;
		}

		void Start ()
		{
				_MaxEnergy = 7200;
				_MaxAnger = 4000;
				// Local energy always starts at the cap; the stored value is only checked through
				// EmptyPlayerEnergy below.
				_CurEnergy = _MaxEnergy;

				_CurAnger = Singleton<PlayerManager>.Instance.PlayerAnger;
				// The bar fills to at most 0.64 of the image; e.g. 2000 of 4000 anger gives 0.5 ×
				// 0.64 = 0.32.
				m_AngerBar.fillAmount = _CurAnger * 1.0f / _MaxAnger * 0.64f;
				FullAngerFire (_CurAnger >= _MaxAnger);
				
				Singleton<GlobalVariableManager>.Instance.m_HasEngery = _CurEnergy > 0;
				m_AngerNumber.text = string.Format ("{0}/{1}", _CurAnger, _MaxAnger);

				if (Singleton<PlayerManager>.Instance.EmptyPlayerEnergy ()) {
						GameObject guideParent = GameObject.FindGameObjectWithTag ("Guide");
						Utils.CreatePrefab (m_BuyEnergyPrefab, guideParent.transform);
				} else {
						DelegetManager.DoStartBattle ();
				}
		}

		void Update ()
		{
				AddAnger ();
		}


		/// <summary>
		/// 怒气随时间增加
		/// </summary>
		private void AddAnger ()
		{
				_AngerDelta += Time.deltaTime;
				// Resetting to 0 drops the overshoot, so a frame ending at 1.03 s loses 0.03 s and
				// the gain comes slightly less than once per second.
				if (_AngerDelta > _AngerStep) {
						_AngerDelta = 0;
						AddCurAnger (40);
				}
		}


		/// <summary>
		/// 增加能量值
		/// </summary>
		/// <param name="number">Number.</param>
		private void AddEnergyBy2048 (int number)
		{
				// Uses the first EnergyDB row whose Icon equals the tile number; if no row
				// matches, no energy is added.
				int totalCount = DataManager.EnergyDB.GetDataCount ();
				for (int i = 0; i < totalCount; i++) {
						int icon = DataManager.EnergyDB.GetDataByNameByRow<int> (i, "Icon");
						if (icon == number) {
								int add = DataManager.EnergyDB.GetDataByNameByRow<int> (i, "AddEnergy");
								AddCurEnergy (add);
								break;
						}
				}
		}

		//拖动2048动态修改怒气
		private void AddAngerBy2048 (Vector3 destPos, int number)
		{
				// The effect flies from destPos, with z set to 0, to the bar in 0.5 s; anger is
				// applied only on arrival, and grid swiping is then enabled again.
				GameObject go = Utils.CreatePrefab (m_AddAngerEffect, transform);
				destPos.z = 0;
				go.transform.position = destPos;
				Tweener tween = go.transform.DOMove (m_AngerBar.transform.position, 0.5f);
				tween.SetEase (Ease.Linear);
				tween.OnComplete (() => {
						int totalCount = DataManager.EnergyDB.GetDataCount ();
						for (int i = 0; i < totalCount; i++) {
								int icon = DataManager.EnergyDB.GetDataByNameByRow<int> (i, "Icon");
								if (icon == number) {
										int add = DataManager.EnergyDB.GetDataByNameByRow<int> (i, "AddAnger");
										AddCurAnger (add);
										ShowAngerEffect ();
										break;
								}
						}
						Destroy (go);
						// Swiping is enabled again even when no EnergyDB row matched.
						Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = true;
				});
		}

		//怒气值增加后播放一个特效
		private void ShowAngerEffect ()
		{
				GameObject eff = Utils.CreatePrefab (m_BoomEffect, transform);
				eff.transform.localPosition = new Vector3 (-80f, 0, 0);
				StartCoroutine (Utils.DelayFunction (1.5f, delegate() {
						Destroy (eff);
				}));
		}

		/// <summary>
		/// 加体力
		/// </summary>
		/// <param name="number">Number.</param>
		private void AddCurEnergy (int number)
		{
				_CurEnergy += number;
				// Clamps to 0..7200; e.g. 7000 + 500 stores 7200 and 100 − 300 stores 0.
				if (_CurEnergy >= _MaxEnergy) {
						_CurEnergy = _MaxEnergy;
				}
				if (_CurEnergy < 0) {
						_CurEnergy = 0;
				} else {
						Singleton<GlobalVariableManager>.Instance.m_HasEngery = true;
				}
				Singleton<PlayerManager>.Instance.SetPlayerEnergy (_CurEnergy);
		}
		
		//加怒气
		private void AddCurAnger (int number)
		{
				_CurAnger += number;
				// The fire state is chosen before the lower clamp, so any result below the cap,
				// including a negative one, removes the fire.
				if (_CurAnger >= _MaxAnger) {
						_CurAnger = _MaxAnger;
						FullAngerFire (true);
				} else {
						FullAngerFire (false);
				}
				if (_CurAnger < 0) {
						_CurAnger = 0;
				}
				Singleton<PlayerManager>.Instance.PlayerAnger = _CurAnger;
				m_AngerBar.fillAmount = _CurAnger * 1.0f / _MaxAnger * 0.64f;
				m_AngerNumber.text = _CurAnger + "/" + _MaxAnger;
		}
		
		//清空怒气
		private void ClearAnger ()
		{
				_CurAnger = 0;
				FullAngerFire (false);
				m_AngerBar.fillAmount = 0;
				Singleton<PlayerManager>.Instance.PlayerAnger = _CurAnger;
				m_AngerNumber.text = _CurAnger + "/" + _MaxAnger;
		}

		/// <summary>
		/// 火焰
		/// </summary>
		private void FullAngerFire (bool flag)
		{
				// The fire is created once and reused; it starts hidden if m_StopWorking is above
				// 0, and the flag is shared through GlobalVariableManager.
				Singleton<GlobalVariableManager>.Instance.m_IsFullAnger = flag;
				if (flag) {
						if (_FireObj == null) {
								_FireObj = Utils.CreatePrefab (m_TxFirePrefab, transform);
								_FireObj.transform.localPosition = new Vector3 (-70f, 20f, 0);
								if (Singleton<GlobalVariableManager>.Instance.m_StopWorking > 0)
										_FireObj.SetActive (false);
						}
				} else {
						if (_FireObj != null) {
								Destroy (_FireObj);
						}
				}
		}

		//流星特效
	private void HandleShowParticle (bool flag)
		{
				// Shows or hides only an existing fire; with no fire the event does nothing.
				if (_FireObj != null) {
						_FireObj.SetActive (flag);
				}
		}
}
