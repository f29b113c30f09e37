/*
 * Input for editing a kiosk daemon that matches KioskDaemon.Modify. Text fields are trimmed with
 * null kept as null, and IgnoreMassUpdate stays nullable so that null leaves the daemon's flag
 * unchanged.
 */
namespace TelnoVik.Talk.Kiosk.Domain
{
    public class KioskDaemonUpdateParameters
    {
        public KioskDaemonUpdateParameters(string title, string description, string calendarMailbox, KioskConfiguration configuration, bool? ignoreMassUpdate)
        {
            Title = title?.Trim();
            Description = description?.Trim();
            CalendarMailbox = calendarMailbox?.Trim();
            Configuration = configuration;
            IgnoreMassUpdate = ignoreMassUpdate;
        }

        public string Title { get; }
        public string Description { get; }
        public string CalendarMailbox { get; }
        public KioskConfiguration Configuration { get; }
        public bool? IgnoreMassUpdate { get; }
    }
}
