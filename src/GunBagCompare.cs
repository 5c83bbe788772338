using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Bag order: ascending SlotIndex, so bag guns (0) come first and then slots 1..5. Ties go to the
/// higher level, then the lower id.
/// </summary>
public class GunBagCompare : IComparer<GunModel>
{
    public int Compare(GunModel obj0, GunModel obj1)
    {
        int resultValue = obj0.SlotIndex.CompareTo(obj1.SlotIndex);
        if (resultValue == 0)
        {
            if (obj0.CurLevel == obj1.CurLevel)
            {
                return obj0.ID.CompareTo(obj1.ID);
            }
            else
            {
                if (obj0.CurLevel > obj1.CurLevel)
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
