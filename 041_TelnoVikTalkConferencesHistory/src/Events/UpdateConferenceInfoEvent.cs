/*
 * A message carrying an edited title, description and planned times for a conference addressed by
 * domain and room name. The strings default to empty, and unset times stay at DateTime's default.
 */
namespace TelnoVik.Talk.ConferencesHistory.Events
{
    public class UpdateConferenceInfoEvent
    {
        public string DomainId { get; set; } = string.Empty;
        public string RoomName { get; set; } = string.Empty;
        public string? Title { get; set; }
        public string? Description { get; set; }
        public DateTime PlannedStartTime { get; set; }
        public DateTime PlannedEndTime { get; set; }
    }
}
