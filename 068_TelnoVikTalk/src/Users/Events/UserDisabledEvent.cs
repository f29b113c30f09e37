/*
 * Event message naming a user, by domain and user id, who was disabled.
 */
namespace TelnoVik.Talk.Platform.Users.Events
{
    public class UserDisabledEvent
    {
        public string DomainId { get; set; }
        public string UserId { get; set; }
    }
}
