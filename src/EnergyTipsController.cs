/*
 * Buy-energy prompt that blocks grid swiping while it exists and shows the price of shop item 18
 * on its button. Buying spends that many diamonds and raises a 7200 energy refill before closing.
 * Closing by either path starts the battle. Without enough diamonds, it shows a shop alert and
 * stays open.
 */
using UnityEngine;
using DG.Tweening;

public class EnergyTipsController : MonoBehaviour
{
		public ButtonController m_BuyBtn;
	
		private int _EnergyItemID = 18;

		void Awake ()
		{
				Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = false;
		}

		void OnDestroy ()
		{
				Singleton<GlobalVariableManager>.Instance.m_CanSwipeGrid = true;
		}

		void OnEnable ()
		{
				int number = DataManager.ShopDB.GetDataByNameByID<int> (_EnergyItemID, "BuyPrice");
				string content = string.Format ("{0} {1}", DataManager.GetDocText (18), number);
				m_BuyBtn.Content (content);
		}
	
		public void CloseUI ()
		{
				DelegetManager.DoStartBattle ();
				Destroy (gameObject);
		}

		//购买体力
		public void BuyEnergy ()
		{
				int price = DataManager.ShopDB.GetDataByNameByID<int> (_EnergyItemID, "BuyPrice");
				if (Singleton<PlayerManager>.Instance.HasEnoughDiamond (price)) {
						Singleton<PlayerManager>.Instance.CostDiamond (price);
						DelegetManager.DoAddEnergy (7200);
						CloseUI ();
				} else {
						DelegetManager.DoShowShopAlert (DataManager.GetDocText (100002));
				}
		}
}
