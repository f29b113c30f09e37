/*
 * Base for calendar settings that connect with a service account, holding the user name, password
 * and URL. The setters are private, so after construction these values change only through
 * SetIntegrationSettings.
 */
using TelnoVik.Talk.Common.Compare;

namespace TelnoVik.Talk.UserDomains.Configuration.Calendar
{
    public class CalendarImpersonateIntegrationSettings : CalendarIntegrationSettings
    {
        protected CalendarImpersonateIntegrationSettings(string userName, string userPassword, string url)
        {
            UserName = userName;
            UserPassword = userPassword;
            Url = url;
        }

        // из-за этого конструктора UserPassword может быть null
        protected CalendarImpersonateIntegrationSettings(string url)
        {
            Url = url;
        }

        public string UserName { get; private set; }

        /// <summary>
        /// Carries NonComparableProperty, the same attribute that EwsCalendarIntegrationSettings
        /// puts on ClientSecret.
        /// </summary>
        [NonComparableProperty]
        public string UserPassword { get; private set; }

        public string Url { get; private set; }

        public override void SetIntegrationSettings(CalendarIntegrationSettings integrationSettings)
        {
            // The hard cast throws InvalidCastException for any other settings type. A null
            // argument fails on the next line instead.
            var calendarIntegrationSettings = (CalendarImpersonateIntegrationSettings)integrationSettings;
            UserName = calendarIntegrationSettings.UserName;
            UserPassword = calendarIntegrationSettings.UserPassword;
            Url = calendarIntegrationSettings.Url;
        }
    }
}
