/*
 * Runs the market panel. It shows the extra-award row m_MarketList[0] and one cell per m_Cells
 * entry for rows 1..n, and counts down to the next market refresh. When the countdown reaches
 * zero, or the player pays diamonds to refresh early, MarketManager.RefreshTime is called. The
 * RefreshMarket event then makes RefreshUI restart the timer and reload every cell. Claims in
 * cells raise CheckExtraAward, which enables the extra-award button when MarketManager allows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MarketController : MonoBehaviour
{
    public Text m_CostDiamond;
    public ButtonController m_ExtraAwardBtn;
    public Text m_RefreshTime;
    public ItemController m_ExtraAward;
    public MarketCellController[] m_Cells;

    private int _CellMax;
    /// <summary>
    /// Frame time accumulated toward the next whole second; _Seconds holds the whole seconds left
    /// before refresh.
    /// </summary>
    private float _TimeDelta;
    private int _Seconds;

    void Awake()
    {
        _CellMax = m_Cells.Length;
        Singleton<DelegetManager>.Instance.RefreshMarket += RefreshUI;
        Singleton<DelegetManager>.Instance.CheckExtraAward += ShowExtraAwardBtn;
    }

    void OnDestroy()
    {
        Singleton<DelegetManager>.Instance.RefreshMarket -= RefreshUI;
        Singleton<DelegetManager>.Instance.CheckExtraAward -= ShowExtraAwardBtn;
        DelegetManager.DoHideToolTips();
    }

    void OnEnable()
    {
        // Raises CloseBattle each time the panel is enabled.
        DelegetManager.DoCloseBattle();
    }

    void Start()
    {
        // Init runs before the remaining seconds and m_MarketList are read.
        Singleton<MarketManager>.Instance.Init();
        _Seconds = Singleton<MarketManager>.Instance.GetRestSeconds();
        m_RefreshTime.text = Utils.FormatTime2(_Seconds);

        var model = Singleton<MarketManager>.Instance.m_MarketList[0];
        m_ExtraAward.SetData(model.m_AwardItemID, model.m_AwardItemCount, ItemCountDisplayTypes.ICDT_Number, true);

        for (int i = 0; i < _CellMax; i++)
        {
            // Cell i shows row i + 1, so row 0 stays reserved for the extra award.
            m_Cells[i].SetData(i + 1);
        }

        // Starts disabled; in this class only ShowExtraAwardBtn enables it.
        m_ExtraAwardBtn.BtnDisable();

        // Cost comes from MarketDB row 1, the same row RefreshMarketTime charges.
        int costDiamond = DataManager.MarketDB.GetDataByNameByID<int>(1, "CostDiamond");
        m_CostDiamond.text = costDiamond.ToString();

        DelegetManager.DoRefreshMarketNew();
    } 

    private void ShowExtraAwardBtn()
    {
        if (Singleton<MarketManager>.Instance.CanObtainExtraAward())
        {
            m_ExtraAwardBtn.BtnEnable();
        }
    }

    private void RefreshUI()
    {
        // After a refresh the timer restarts from the full RefreshTime in MarketDB row 1, not from
        // GetRestSeconds as in Start.
        _Seconds = DataManager.MarketDB.GetDataByNameByID<int>(1, "RefreshTime");
        m_RefreshTime.text = Utils.FormatTime2(_Seconds);

        var model = Singleton<MarketManager>.Instance.m_MarketList[0];
        m_ExtraAward.SetData(model.m_AwardItemID, model.m_AwardItemCount, ItemCountDisplayTypes.ICDT_Number, true);

        for (int i = 0; i < _CellMax; i++)
        {
            m_Cells[i].SetData(i + 1);
        }
    }

    public void ObtainExtraAward()
    {
        if (Singleton<MarketManager>.Instance.CanObtainExtraAward())
        {
            m_ExtraAwardBtn.BtnDisable();
            // The button is disabled and row 0 marked claimed before the reward is added.
            Singleton<MarketManager>.Instance.ObtainMarketAward(0);

            var model = Singleton<MarketManager>.Instance.m_MarketList[0];
            Singleton<PlayerManager>.Instance.AddItem(model.m_AwardItemID, model.m_AwardItemCount);
        }
    }

    public void RefreshMarketTime()
    {
        int costDiamond = DataManager.MarketDB.GetDataByNameByID<int>(1, "CostDiamond");

        if (Singleton<PlayerManager>.Instance.HasEnoughDiamond(costDiamond))
        {
            string message = string.Format(DataManager.GetDocText(106), costDiamond);

            // The right button confirms: it spends diamonds, resets the market timer, then raises
            // RefreshMarket so RefreshUI reloads. The left button just closes the box.
            MessageBox.Show(message, null, delegate() {
                Singleton<PlayerManager>.Instance.CostDiamond(costDiamond);
                Singleton<MarketManager>.Instance.RefreshTime();
                DelegetManager.DoRefreshMarket();
            });
        }
        else
        {
            string message = string.Format(DataManager.GetDocText(100005), costDiamond);
            // Without enough diamonds no box is shown; doc text 100005, filled with the cost, goes
            // to the shop alert instead.
            DelegetManager.DoShowShopAlert(message);
        }
    }

    void Update()
    {
        // The countdown idles at zero and resumes once RefreshUI sets _Seconds above 0 again.
        if (_Seconds > 0)
        {
            _TimeDelta += Time.deltaTime;
            // One second is taken off whenever the accumulated time passes 1 s, and the remainder
            // carries over. Example: 0.6 s frames give 0.6, then 1.2, which ticks and leaves 0.2.
            if (_TimeDelta > 1f)
            {
                _TimeDelta -= 1f;
                _Seconds -= 1;
                m_RefreshTime.text = Utils.FormatTime2(_Seconds);

                if (_Seconds <= 0)
                {
                    // Reaching zero triggers the same refresh as the paid path, without the
                    // diamond cost.
                    Singleton<MarketManager>.Instance.RefreshTime();
                    DelegetManager.DoRefreshMarket();
                }
            }
        }
    }

    public void CloseUI()
    {
        // Raises CloseMapBotttomBtnBG so the bottom bar clears its highlights before this panel
        // destroys itself.
        DelegetManager.DoCloseMapBotttomBtnBG();
        Destroy(this.gameObject);
    }
}
