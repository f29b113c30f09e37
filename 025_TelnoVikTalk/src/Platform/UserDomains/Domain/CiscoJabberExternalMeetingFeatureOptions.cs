/*
 * Options half of the Cisco Jabber external-meeting feature, holding only the enabled flag. Its
 * default is false, unlike most of the other option defaults here.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class CiscoJabberExternalMeetingFeatureOptions : FeatureOptions, IFeatureOptions<CiscoJabberExternalMeetingFeatureOptions>
    {
        public CiscoJabberExternalMeetingFeatureOptions(bool enabled)
            : base(enabled)
        {
        }

        public static CiscoJabberExternalMeetingFeatureOptions CreateDefault()
        {
            return new CiscoJabberExternalMeetingFeatureOptions(false);
        }
    }
}
