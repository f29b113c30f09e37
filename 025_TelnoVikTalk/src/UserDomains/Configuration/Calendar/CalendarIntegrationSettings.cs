/*
 * Root of the calendar settings types; each subclass copies its own fields from another instance.
 */
namespace TelnoVik.Talk.UserDomains.Configuration.Calendar
{
    public abstract class CalendarIntegrationSettings
    {
        public abstract void SetIntegrationSettings(CalendarIntegrationSettings integrationSettings);
    }
}
