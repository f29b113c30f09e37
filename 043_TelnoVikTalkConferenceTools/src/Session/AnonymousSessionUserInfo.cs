/*
 * Holds a single settable identifier for an anonymous session user, with no validation.
 */
namespace TelnoVik.Talk.ConferenceTools.Session;

public class AnonymousSessionUserInfo
{
    public string AnonymousId { get; set; }
}
