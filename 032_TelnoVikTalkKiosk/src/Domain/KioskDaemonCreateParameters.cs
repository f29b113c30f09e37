/*
 * Carries the input for creating a kiosk daemon. Title, description and calendar mailbox are
 * trimmed on construction, while status, temp key, group key and configuration are stored as
 * given.
 */
namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskDaemonCreateParameters
    {
        public KioskDaemonCreateParameters(string title, string description, string calendarMailbox, KioskDaemonStatus? status, KioskConfiguration configuration, string tempKey = null, string groupKey = null, bool ignoreMassUpdate = false)
        {
            // The null-conditional trim keeps null as null, so a missing value stays distinct from
            // an empty one.
            Title = title?.Trim();
            Description = description?.Trim();
            CalendarMailbox = calendarMailbox?.Trim();
            Configuration = configuration;
            TempKey = tempKey;
            Status = status;
            GroupKey = groupKey;
            IgnoreMassUpdate = ignoreMassUpdate;
        }

        public string Title { get; }
        public string Description { get; }
        public string CalendarMailbox { get; }
        public string TempKey { get; }
        public KioskDaemonStatus? Status { get; }
        public KioskConfiguration Configuration { get; }
        public string GroupKey { get; }
        public bool IgnoreMassUpdate { get; }
    }
}
