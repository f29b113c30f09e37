/*
 * Response shape holding room, conference and session token strings, plus a nested ConferenceUser
 * with a key, names and avatar URL.
 */
namespace TelnoVik.Talk.Client.Entities.Response
{
    public class FindUserOnlineResponse
    {
        public string RoomName { get; set; }
        public string ConferenceId { get; set; }
        public string SessionToken { get; set; }
        public ConferenceUser User { get; set; }
    }

    public class ConferenceUser
    {
        public string Key { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string AvatarUrl { get; set; }
    }
}
