/*
 * Regularly submits the player's current stats to the ranking and then refreshes the ranking data.
 */
using UnityEngine;

public class RankingDataUpdate : MonoBehaviour {
    public void StartDataUpdate() {
        HttpManager.Instance.Init();

        // DataUpdate first runs after 10 seconds and then every 30 seconds. It is found by name,
        // so renaming the method silently stops the updates.
        InvokeRepeating("DataUpdate", 10, HttpConstants.RANKING_DATA_SYNC_INTERVAL);
    }

    public void DataUpdate() {
        string userDps      = Utils.FormatGold( PlayerManager.Instance.GetMaxAttack().ToString() );
        int equiplogo       = PlayerManager.Instance.KillBossID;
        string name         = PlayerManager.Instance.UserName;
        HttpManager.Instance.JoinRanking(userDps, equiplogo, name);
        HttpManager.Instance.UpdateRankingData();
    }
}
