/*
 * Fills one ranking row from a RankingRowVO with the name, damage text, 1-based rank, boss logo
 * and award icon, and lets the player support that row's user.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopTenCellController : MonoBehaviour {


	public Text m_NickName;
	
	public Text m_Dps;
	
	public Text m_MyRank;
	
	public Image m_Logo;
	
	public Sprite[] m_Sp;

	public Image m_AwardIcon;

	//0~2 award, 3 none
	public Sprite[] m_AwardSp;

	int _UserID=0;
	
	public void SetData(RankingRowVO vo){
		_UserID = vo.userId;
		m_NickName.text = vo.userName;
		m_Dps.text = vo.userDps;
		int r = vo.rankingIndex+1;
		m_MyRank.text ="" + r;
		
		string logoName = DataManager.MonsterDB.GetDataByNameByID<string>(vo.equipLogo, "MonsterIcon");
		
		if(!string.IsNullOrEmpty(logoName)){
			// The sprite is swapped only when a match differs from the current one; with no match
			// the logo keeps its old sprite.
			for(int i=0;i<m_Sp.Length;i++){
				Sprite tempSp = m_Sp[i];
				if(tempSp.name == logoName
				   && (m_Logo.sprite.name!=logoName)){
					m_Logo.sprite = tempSp;
					break;
				}
			}
		}

		//award
		Sprite s = m_AwardSp [3];
		// rankingIndex 0 to 2 picks its own award sprite, and any other index keeps m_AwardSp[3];
		// for rankingIndex 1, r is 2 and m_AwardSp[1] is used.
		if (r < 4) {
			s = m_AwardSp[vo.rankingIndex];
		}
		if (m_AwardIcon.sprite.name != s.name) {
			m_AwardIcon.sprite = s;
		}

	}


	public void SupportUser(){
		// Only positive user IDs are sent; before SetData the ID is 0.
		if (_UserID > 0) {
			HttpManager.Instance.Support (_UserID);
		}
	}

}
