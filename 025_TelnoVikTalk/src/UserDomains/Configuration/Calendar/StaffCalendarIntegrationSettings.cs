/*
 * Settings for the Staff calendar source, holding only a client id and secret. Create or the
 * internal constructors build it, and SetIntegrationSettings overwrites both values from another
 * instance of the same type.
 */
namespace TelnoVik.Talk.UserDomains.Configuration.Calendar
{
    public class StaffCalendarIntegrationSettings : CalendarIntegrationSettings
    {
        /// <summary>
        /// Leaves ClientId and ClientSecret null, for example when no credentials have been
        /// supplied yet.
        /// </summary>
        internal StaffCalendarIntegrationSettings()
        {
        }

        internal StaffCalendarIntegrationSettings(
            string clientId,
            string clientSecret
            )
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
        }

        public string ClientId { get; private set; }
        public string ClientSecret { get; private set; }

        public static StaffCalendarIntegrationSettings Create(
            string clientId,
            string clientSecret
            )
        {
            return new StaffCalendarIntegrationSettings(clientId, clientSecret);
        }

        public override void SetIntegrationSettings(CalendarIntegrationSettings integrationSettings)
        {
            // The hard cast throws InvalidCastException if the argument is another settings type.
            var staffCalendarIntegrationSettings = (StaffCalendarIntegrationSettings)integrationSettings;
            ClientId = staffCalendarIntegrationSettings.ClientId;
            ClientSecret = staffCalendarIntegrationSettings.ClientSecret;
        }

        public const string MongoTypeName = "staff_integration_settings";
    }
}
