/*
 * Base flags for Cisco Jabber external meetings; the default is unavailable and disabled.
 */
namespace TelnoVik.Talk.UserDomains.Domain;

public class CiscoJabberExternalMeetingFeatureSettings : FeatureSettings
{
    public static CiscoJabberExternalMeetingFeatureSettings CreateDefault()
        => new()
           {
               Available = false,
               Enabled = false,
           };
}
