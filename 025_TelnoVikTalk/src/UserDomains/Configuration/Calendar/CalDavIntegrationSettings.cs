/*
 * Settings for a CalDAV calendar: server type, user prefix, calendar name and path, on top of the
 * inherited credentials and URL. It does not override SetIntegrationSettings, so copying through
 * the base class moves only the user name, password and URL.
 */
namespace TelnoVik.Talk.UserDomains.Configuration.Calendar
{
    public class CalDavIntegrationSettings : CalendarImpersonateIntegrationSettings
    {
        public CalDavIntegrationSettings(string userName, string userPassword, string url)
            : base(userName, userPassword, url)
        {
        }

        public CalDavServerType ServerType { get; set; }
        public string UserPrefix { get; set; }
        public string CalendarName { get; set; }
        public string CalDavPath { get; set; }

        /// <summary>
        /// Type name for MongoDB documents, unique among the calendar settings classes.
        /// </summary>
        public const string MongoTypeName = "calDAV_integration_settings";
    }
}
