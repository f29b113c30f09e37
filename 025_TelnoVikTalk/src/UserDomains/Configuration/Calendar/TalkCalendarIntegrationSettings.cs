/*
 * Settings for the built-in Talk calendar, holding only MaxEmailSendingLimit, which starts at zero
 * after Create.
 */
using Backyard.Data.MongoDb;
using MongoDB.Bson.Serialization;

namespace TelnoVik.Talk.UserDomains.Configuration.Calendar
{
    public class TalkCalendarIntegrationSettings : CalendarIntegrationSettings
    {
        public int MaxEmailSendingLimit { get; set; }

        internal TalkCalendarIntegrationSettings()
        {
        }

        public static TalkCalendarIntegrationSettings Create()
        {
            return new TalkCalendarIntegrationSettings();
        }

        public override void SetIntegrationSettings(CalendarIntegrationSettings integrationSettings)
        {
            // The cast still rejects other settings types. No values are copied,
            // MaxEmailSendingLimit included.
            var talkCalendarIntegrationSettings = (TalkCalendarIntegrationSettings)integrationSettings;
        }

        public const string MongoTypeName = "talk_integration_settings";
    }
}
