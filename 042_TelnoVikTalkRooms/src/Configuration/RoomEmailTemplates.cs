/*
 * Holds the configurable email template name used for anonymous room access expiration notices.
 */
namespace TelnoVik.Talk.Rooms.Configuration
{
    public class RoomEmailTemplates
    {
        public string AnonymousAccessExpirationTemplate { get; set; } = "talk-anonymous-access-expires-notification";
    }
}
