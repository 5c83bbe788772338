using UnityEngine;
using System;

/// <summary>
/// Picks one id from a drop group by cumulative weight; weights are on a scale of 10000 and must
/// line up one to one with the ids.
/// </summary>
public class DropGroupManager : Singleton<DropGroupManager>
{
    public int GetRandomId(int groupID) 
    {
        string id_group = DataManager.DropGroupDB.GetDataByNameByID<string>(groupID, "IdGroup");
        string rate_group = DataManager.DropGroupDB.GetDataByNameByID<string>(groupID, "RateGroup");
        // Roll is 0..9999, compared with the running sum using >, so rates 3000;7000 give the
        // first id for rolls 0..2999. If the weights total no more than the roll, the result is 0.
        int random = UnityEngine.Random.Range(0, 10000);
        string[] ratelist = rate_group.Split(';');
        string[] idlist = id_group.Split(';');
        int result_id = 0;
        int sum_rate = 0;
        for (int i = 0; i < ratelist.Length; ++i)
        {
            // Empty slots, such as the one a trailing ';' leaves, are skipped but still keep their
            // index, so ids stay matched to their rates.
            if (!string.IsNullOrEmpty(ratelist[i]))
            {
                sum_rate += Convert.ToInt32(ratelist[i]);
                if(sum_rate > random)
                {
                    result_id = Convert.ToInt32(idlist[i]);
                    break;
                }
            }
        }
        return result_id;
    }
}
