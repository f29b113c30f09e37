/*
 * Plain data about one conference participant: identity, profile details, numbers, region and mute
 * state. UserSession drops outgoing audio while Muted is set.
 */
namespace TelnoVik.Talk.ConferenceTools.Session;

public class SessionUser
{
    public string Key { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string MiddleName { get; set; }
    public string AvatarUrl { get; set; }
    public string Post { get; set; }
    public string InnerPhone { get; set; }
    public string ProfileUrl { get; set; }
    public bool Muted { get; set; }
    public string Region { get; set; }
    public string SipNumber { get; set; }
}
