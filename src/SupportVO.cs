/*
 * Keeps the IDs of users already supported, with a time mark.
 */
using System;
using System.Collections.Generic;

public class SupportVO {
    public List<int> SupportUsers   = new List<int>();
    /// <summary>
    /// Defaults to the creation time in local DateTime ticks, which are 100-nanosecond units.
    /// </summary>
    public long LastTimestamp       = DateTime.Now.Ticks;
}
