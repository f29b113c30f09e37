/*
 * Combines whether a tariff limit makes grouping available with whether the domain option enables
 * it. The constructor is private, so instances come only from the three static factories.
 */
using JetBrains.Annotations;

using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [PublicAPI]
    public sealed class GroupingFeatureSettings : FeatureSettings
    {
        private GroupingFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        public static GroupingFeatureSettings CreateDefault()
        {
            // The default reports not available but enabled, so availability has to come from a
            // limit.
            return new GroupingFeatureSettings(available: false, enabled: true);
        }

        public static GroupingFeatureSettings Create(GroupingFeatureLimit limit, GroupingFeatureOptions options)
        {
            // Availability is taken only from the limit and the enabled flag only from the
            // options; FeatureLimitsMerger calls this overload.
            return new GroupingFeatureSettings(limit.Available, options.Enabled);
        }

        public static GroupingFeatureSettings Create(bool available, bool enabled)
        {
            return new GroupingFeatureSettings(available, enabled);
        }
    }
}
