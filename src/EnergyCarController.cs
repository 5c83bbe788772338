/*
 * For each AddEnergyBy2048 event, launches a car prefab that alternates between the left and right
 * parents, starting on the left. It rises 600 units from y −300 over 3 seconds and is then
 * destroyed. The tile number passed in is not used.
 */
using UnityEngine;
using DG.Tweening;

public class EnergyCarController : MonoBehaviour
{
		public GameObject m_CarPrefab;
		public GameObject m_LeftParent;
		public GameObject m_RightParent;

		private bool _AddToLeft = true;

		void Awake ()
		{
				Singleton<DelegetManager>.Instance.AddEnergyBy2048 += AddEnergeyCar;
		}

		void OnDestroy ()
		{
				Singleton<DelegetManager>.Instance.AddEnergyBy2048 -= AddEnergeyCar;
		}

		private void AddEnergeyCar (int number)
		{
				GameObject go = null;
				if (_AddToLeft) {
						go = Utils.CreatePrefab (m_CarPrefab, m_LeftParent.transform);
						_AddToLeft = false;
				} else {
						go = Utils.CreatePrefab (m_CarPrefab, m_RightParent.transform);
						_AddToLeft = true;
				}
				go.transform.localPosition = new Vector3 (0, -300, 0);
				Tweener tween = go.transform.DOLocalMoveY (600, 3f).SetRelative (true);
				tween.SetEase (Ease.Linear);
				tween.OnComplete (() => {
						Destroy (go);
				});
		}
}
