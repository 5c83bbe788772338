/*
 * Runs the top-ten ranking screen. Start fills the header with the player's own name, best attack,
 * rank and boss logo, then builds the list rows. RefreshRankList runs again whenever HttpManager
 * raises UpdateRankUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopTenController : MonoBehaviour {
	//cell
	public GameObject m_RankParent;
	public GameObject m_RankCellPrefab;
	//head
	public Text m_NickName;

	public Text m_Dps;

	public Text m_MyRank;

	public Image m_Logo;

	public Sprite[] m_Sp;

	void Awake()
	{
		HttpManager.Instance.UpdateRankUI += RefreshRankList;
	}

	void OnDestroy(){
		HttpManager.Instance.UpdateRankUI -= RefreshRankList;
	}

	/// <summary>
	/// Each time the screen is enabled it asks for the battle to close.
	/// </summary>
	void OnEnable(){
		DelegetManager.DoCloseBattle ();
	}

	// Use this for initialization
	void Start () {
		//head
		m_NickName.text = PlayerManager.Instance.UserName;
		m_Dps.text = Utils.FormatGold(PlayerManager.Instance.GetMaxAttack().ToString());
		int r = HttpManager.Instance.UserRank;
		// A negative rank shows document text 203 instead of a number; rank 0 shows as 1.
		if(r<0){
			m_MyRank.text = DataManager.GetDocText(203);
		}else{
			m_MyRank.text ="" + (r+1);
		}
		string logoName = DataManager.MonsterDB.GetDataByNameByID<string>(PlayerManager.Instance.KillBossID, "MonsterIcon");
		if(!string.IsNullOrEmpty(logoName)){
			for(int i=0;i<m_Sp.Length;i++){
				Sprite tempSp = m_Sp[i];
				if(tempSp.name == logoName
				   && (m_Logo.sprite.name!=logoName)){
					m_Logo.sprite = tempSp;
					break;
				}
			}
		}
		//cell
		RefreshRankList ();
	}

	void RefreshRankList(){
		var rankList = HttpManager.Instance.m_RankList;
		int count =  rankList.Count;
		
		// One cell is requested per ranking row, and the loop then fills the cells in list order.
		TopTenCellController[] cells = Utils.GetGameObjectFromParent<TopTenCellController>(
			m_RankCellPrefab,m_RankParent,count);
		
		for(int i=0;i<count;i++){
			TopTenCellController cell = cells[i];
			RankingRowVO vo = rankList[i];
			cell.SetData(vo);
		}
	}
	
	public void ExchangeDiamond(){
		HttpManager.Instance.ExchangeDiamondBySupportPoints ();
	}

	/// <summary>
	/// Closing destroys the whole screen, and its OnDestroy then drops the UpdateRankUI
	/// subscription.
	/// </summary>
	public void CloseUI(){
		DelegetManager.DoCloseMapBotttomBtnBG ();
		Destroy (this.gameObject);
	}
}
