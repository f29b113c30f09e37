/*
 * Collapses room join records into sessions. Records are grouped per participant and room and
 * sorted by entry time, and any record that starts within two minutes of the current session's
 * last activity is folded into that session. Results are yielded lazily.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TelnoVik.Talk.Rooms.Statistics.Entities;

namespace TelnoVik.Talk.Rooms.Statistics;

public static class RoomJoinStatisticsMerger
{
    public static IEnumerable<RoomJoinStatistics> MergeIntervals(this IEnumerable<RoomJoinStatistics> items)
    {
        foreach (var group in items.GroupBy(x => (GetParticipantId(x), x.RoomName)))
        {
            RoomJoinStatistics roomJoinStatistics = null;
            // Sorting by entry time lets one forward pass merge neighbouring records, and the
            // last-activity tie-break orders records that share an entry time.
            var ordered = group.OrderBy(x => x.EntryTime).ThenBy(v => v.LastActivityTime);
            foreach (var item in ordered)
            {
                if (roomJoinStatistics == null)
                {
                    roomJoinStatistics = item;
                }
                else if (roomJoinStatistics.LastActivityTime.Add(MergeSessionInterval) > item.EntryTime)
                {
                    // Reached when last activity plus two minutes is strictly later than the next
                    // entry: 10:05 covers a 10:06 entry but not a 10:07 one. The session's first
                    // record is changed in place.
                    roomJoinStatistics.LastActivityTime = roomJoinStatistics.LastActivityTime > item.LastActivityTime
                                                              ? roomJoinStatistics.LastActivityTime
                                                              : item.LastActivityTime;
                    roomJoinStatistics.AnonymousName = item.AnonymousName;
                }
                else
                {
                    yield return roomJoinStatistics;
                    roomJoinStatistics = item;
                }
            }
            if (roomJoinStatistics != null)
                yield return roomJoinStatistics;
        }
    }

    private static string GetParticipantId(RoomJoinStatistics statisticsItem)
    {
        return statisticsItem.IsAnonymous() ? statisticsItem.AnonymousId : statisticsItem.UserId;
    }

    private static readonly TimeSpan MergeSessionInterval = TimeSpan.FromMinutes(2);
}
