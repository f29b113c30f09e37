/*
 * Holds a client ID and secret pair as a subtype of the calendar integration settings, tagged with
 * a fixed Mongo type name, and built through a static factory or overwritten in place from another
 * instance.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Configuration.Calendar
{
    public class StaffCalendarIntegrationSettings : CalendarIntegrationSettings
    {
        /// <summary>
        /// Leaves both properties null until SetIntegrationSettings copies values in.
        /// </summary>
        internal StaffCalendarIntegrationSettings()
        {
        }

        internal StaffCalendarIntegrationSettings(string clientId, string clientSecret)
        {
            ClientId = clientId;
            ClientSecret = clientSecret;
        }

        public const string MongoTypeName = "staff_integration_settings";

        public string ClientId { get; private set; }
        public string ClientSecret { get; private set; }

        public static StaffCalendarIntegrationSettings Create(string clientId, string clientSecret)
        {
            return new StaffCalendarIntegrationSettings(clientId, clientSecret);
        }

        public override void SetIntegrationSettings(CalendarIntegrationSettings integrationSettings)
        {
            // Passing any other settings subtype makes this cast throw InvalidCastException, and
            // nothing is copied.
            var staffIntegrationSettings = (StaffCalendarIntegrationSettings)integrationSettings;
            ClientId = staffIntegrationSettings.ClientId;
            ClientSecret = staffIntegrationSettings.ClientSecret;
        }
    }
}
