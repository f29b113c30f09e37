/*
 * An event about one room's duration limit, carrying its kind and the planned end time, if any.
 */
using TelnoVik.Talk.Rooms.Entities;

namespace TelnoVik.Talk.ConferencesHistory.Events;

public class ConferenceDurationLimitsEvent
{
    public RoomUniqueName? Room { get; set; }
    public ConferenceDurationLimitsEventType EventType { get; set; }
    public DateTime? PlannedEndTime { get; set; }
}
