/*
 * Key, names and avatar address of a conference participant, all settable strings.
 */
namespace TelnoVik.Talk.SipAdapter.Client.Entities.Request;

public class ConferenceParticipant
{
    public string Key { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string AvatarUrl { get; set; }
}
