/*
 * Availability flag for Cisco Jabber external meetings; CreateDefault switches it off, and only
 * the bool constructor can turn it on when the object is created.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

/// <summary>
/// Возможность использовать внешние подключения через Cisco Jabber
/// </summary>
public class CiscoJabberExternalMeetingFeatureLimit : FeatureLimit, IFeatureLimit<CiscoJabberExternalMeetingFeatureLimit>
{
    public CiscoJabberExternalMeetingFeatureLimit()
    {
    }

    public CiscoJabberExternalMeetingFeatureLimit(bool available) : base(available)
    {
    }

    public static CiscoJabberExternalMeetingFeatureLimit CreateDefault()
    {
        return new CiscoJabberExternalMeetingFeatureLimit(false);
    }
}
