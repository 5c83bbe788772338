/*
 * Standalone cash screen that offers 60 free diamonds on a one-day cooldown held by PlayerManager,
 * following the same flow as cell 2 of CashCellController. OnEnable closes the battle view, reads
 * the remaining cooldown and sets the button. Update counts a local copy down each second, and
 * CloseUI destroys the screen.
 */
using UnityEngine;

public class CashController : MonoBehaviour
{
	public ButtonController m_BuyBtn;

	private bool _RepeatClick;
	private float _Delta;
	private int _Seconds;

	void OnEnable()
	{
		DelegetManager.DoCloseBattle();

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

		m_BuyBtn.ButtonClick = OnBuyItem;
	}

	public void CloseUI()
	{
		Destroy(gameObject);
	}

	public void OnBuyItem()
	{
		if (_RepeatClick)
		{
			return;
		}

		StartCoroutine(Utils.DelayFunction(0.5f, delegate ()
				{
					_RepeatClick = false;
				}));

		_RepeatClick = true;

		// The grant depends on PlayerManager's stored time, not on the local _Seconds, which only
		// drives the label.
		if (CheckTime())
		{
			Singleton<PlayerManager>.Instance.AddDiamond(60);
			Singleton<PlayerManager>.Instance.SetGoldLotteryTime(60 * 60 * 24);
			_Seconds = Singleton<PlayerManager>.Instance.GetGoldLotteryTime();
			m_BuyBtn.BtnDisable();
		}
	}

	private bool CheckTime()
	{
		var left = Singleton<PlayerManager>.Instance.GetGoldLotteryTime();
		return left == 0;
	}

	private void Update()
	{
		if (_Seconds > 0)
		{
			_Delta += Time.deltaTime;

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
