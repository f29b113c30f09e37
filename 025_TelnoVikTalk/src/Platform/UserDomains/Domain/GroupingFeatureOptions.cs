/*
 * Defines the per-domain on/off option for the grouping feature and passes the flag to the
 * FeatureOptions base.
 */
using JetBrains.Annotations;

using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [PublicAPI]
    public sealed class GroupingFeatureOptions : FeatureOptions
    {
        public GroupingFeatureOptions(bool enabled)
            : base(enabled)
        {
        }

        /// <summary>
        /// The default turns grouping on.
        /// </summary>
        public static GroupingFeatureOptions CreateDefault()
        {
            return new GroupingFeatureOptions(enabled: true);
        }
    }
}
