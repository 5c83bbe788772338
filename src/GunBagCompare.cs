/*
 * Orders guns by SlotIndex ascending, then by higher CurLevel first, then by ID ascending. So
 * within one slot a level 5 gun sorts before a level 2 gun.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class GunBagCompare : IComparer<GunModel>
{
    public int Compare(GunModel a, GunModel b)
    {
        int resultValue = a.SlotIndex.CompareTo(b.SlotIndex);
        if (resultValue == 0)
        {
            if (a.CurLevel == b.CurLevel)
            {
                return a.ID.CompareTo(b.ID);
            }
            else
            {
                if (a.CurLevel > b.CurLevel)
                    return -1;
                else
                    return 1;
            }
        }
        else
        {
            return resultValue;
        }
    }
}
