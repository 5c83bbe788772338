/*
 * Drives one cell of the cash screen, chosen by m_Index. Cell 1 sells gold for 20 diamonds, and
 * cell 2 grants 60 free diamonds on a one-day cooldown stored in PlayerManager. OnEnable sets the
 * button label and state and hooks OnBuyItem. For cell 2, Update counts a local copy of the
 * remaining seconds down to refresh the label, and re-enables the button at zero.
 */
using UnityEngine;

public class CashCellController : MonoBehaviour
{
	public int m_Index;
	public ButtonController m_BuyBtn;
	public UnityEngine.UI.Text m_GoldNumber;

	private bool _RepeatClick;

	private float _Delta;
	private int _Seconds;

	private void OnEnable()
	{
		if (m_Index == 1)
		{
			var maxWaveID = Singleton<PlayerManager>.Instance.PassMaxWaveID;

			if (maxWaveID == 0)
			{
				// When no wave has been passed yet, wave 100101 is used as the table lookup ID.
				maxWaveID = 100101;
			}

			var tGoldStacks = DataManager.WaveDB.GetDataByNameByID<int>(maxWaveID, "GoldStacks");

			// The gold amount is one day (86400) times GoldStacks, computed as long so large
			// values do not overflow int. For example, GoldStacks 5 gives 432000.
			var gold = 60L * 60 * 24 * tGoldStacks;
			m_GoldNumber.text = Utils.FormatGold(gold.ToString());
			m_BuyBtn.Content(DataManager.GetDocText(58));
		}
		else
		{
			_Seconds = Singleton<PlayerManager>.Instance.GetGoldLotteryTime();

			if (_Seconds > 0)
			{
				m_BuyBtn.Content(Utils.FormatTime2(_Seconds));
				m_BuyBtn.BtnDisable();
			}
			else
			{
				m_BuyBtn.Content(DataManager.GetDocText(58));
				m_BuyBtn.BtnEnable();
			}
		}

		m_BuyBtn.ButtonClick = OnBuyItem;
	}

	public void OnBuyItem()
	{
		if (_RepeatClick)
		{
			return;
		}

		// Further clicks are ignored for 0.5 s after one is accepted; the delayed callback clears
		// the flag.
		StartCoroutine(Utils.DelayFunction(0.5f, delegate ()
		{
			_RepeatClick = false;	
		}));

		_RepeatClick = true;

		if (m_Index == 1)
		{
			if (Singleton<PlayerManager>.Instance.HasEnoughDiamond(20))
			{
				Singleton<PlayerManager>.Instance.CostDiamond(20);

				var maxWaveID = Singleton<PlayerManager>.Instance.PassMaxWaveID;

				if (maxWaveID == 0)
				{
					maxWaveID = 100101;
				}

				var tGoldStacks = DataManager.WaveDB.GetDataByNameByID<int>(maxWaveID, "GoldStacks");

				var gold = 60L * 60 * 24 * tGoldStacks;
				Singleton<PlayerManager>.Instance.AddGold(gold);
			}
		}
		else if (m_Index == 2)
		{
			if (CheckTime())
			{
				Singleton<PlayerManager>.Instance.AddDiamond(60);
				// The cooldown is a day (86400 seconds), shared with the cash screen.
				Singleton<PlayerManager>.Instance.SetGoldLotteryTime(60 * 60 * 24);
				_Seconds = Singleton<PlayerManager>.Instance.GetGoldLotteryTime();
				m_BuyBtn.BtnDisable();
			}
		}
	}

	private bool CheckTime()
	{
		var left = Singleton<PlayerManager>.Instance.GetGoldLotteryTime();
		return left == 0;
	}

	private void Update()
	{
		if (m_Index == 2)
		{
			if (_Seconds > 0)
			{
				_Delta += Time.deltaTime;

				// The leftover fraction is dropped when _Delta resets, so each tick lasts at least
				// one second.
				if (_Delta >= 1)
				{
					_Delta = 0;
					_Seconds--;

					if (_Seconds == 0)
					{
						m_BuyBtn.Content(DataManager.GetDocText(58));
						m_BuyBtn.BtnEnable();
					}
					else
					{
						m_BuyBtn.BtnDisable();
						m_BuyBtn.Content(Utils.FormatTime2(_Seconds));
					}
				}
			}
		}
	}
}
