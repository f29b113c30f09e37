/*
 * A batch message listing finished conference history records; it is empty by default.
 */
using TelnoVik.Talk.ConferencesHistory.Entities;

namespace TelnoVik.Talk.ConferencesHistory.Events
{
    public class ConferencesFinishedEvent
    {
        public ConferenceHistory[] Conferences { get; set; } = [];
    }
}
