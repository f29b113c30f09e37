/*
 * Joins a tariff limit and user options into one settings object and splits it back. Create takes
 * Available from the limit and Enabled from the options, and CreateLimit and CreateOptions rebuild
 * each side from those two flags, so a round trip keeps both. The only constructor is private, so
 * code outside the class goes through the factories or JSON.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [FeatureIdentity(FeatureType.CiscoJabberExternalMeeting, ProductType.Vcs)]
    public class CiscoJabberExternalMeetingFeatureSettings : FeatureSettings,
                                                             IFeatureSettings<CiscoJabberExternalMeetingFeatureSettings,
                                                                 CiscoJabberExternalMeetingFeatureLimit,
                                                                 CiscoJabberExternalMeetingFeatureOptions>
    {
        /// <summary>
        /// Marked for JSON so deserialization can call this private constructor, matching its
        /// parameters to Available and Enabled by name.
        /// </summary>
        [JsonConstructor]
        private CiscoJabberExternalMeetingFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        public static CiscoJabberExternalMeetingFeatureSettings CreateDefault()
        {
            // The default is neither available nor enabled.
            return new CiscoJabberExternalMeetingFeatureSettings(false, false);
        }

        public static CiscoJabberExternalMeetingFeatureSettings Create(CiscoJabberExternalMeetingFeatureLimit limit,
                                                                       CiscoJabberExternalMeetingFeatureOptions options)
        {
            return new CiscoJabberExternalMeetingFeatureSettings(limit.Available, options.Enabled);
        }

        public CiscoJabberExternalMeetingFeatureOptions CreateOptions()
        {
            return new CiscoJabberExternalMeetingFeatureOptions(Enabled);
        }

        public CiscoJabberExternalMeetingFeatureLimit CreateLimit()
        {
            return new CiscoJabberExternalMeetingFeatureLimit(Available);
        }
    }
}
