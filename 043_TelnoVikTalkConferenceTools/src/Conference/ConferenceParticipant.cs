/*
 * Plain participant data. Conference builds it from session users and keys its map by jid, not by
 * Key.
 */
namespace TelnoVik.Talk.ConferenceTools.Conference;

public class ConferenceParticipant
{
    public string Key { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string MiddleName { get; set; }
    public string AvatarUrl { get; set; }
    public string SipNumber { get; set; }
    public string Region { get; set; }
}
