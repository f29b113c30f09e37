/*
 * Plain mutable record of the bytes received for one media kind and sync source, with their last
 * update time.
 */
using System;

namespace TelnoVik.Talk.ConferenceTools.Session;

public class ReceiveStat
{
    public string Kind { get; set; }
    public string SyncSource { get; set; }
    public DateTime LastUpdate { get; set; }
    public long ReceivedBytes { get; set; }
}
