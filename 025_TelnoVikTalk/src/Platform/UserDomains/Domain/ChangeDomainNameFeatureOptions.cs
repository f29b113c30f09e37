/*
 * Options half of the domain-name feature: the enabled flag and the maximum number of domain
 * addresses. The default is enabled with 5 addresses, and ChangeDomainNameFeatureSettings also
 * uses it as its initial MaxDomainAddresses.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class ChangeDomainNameFeatureOptions : FeatureOptions, IFeatureOptions<ChangeDomainNameFeatureOptions>
    {
        private const int DefaultMaxDomainAddresses = 5;

        public int MaxDomainAddresses { get; set; }

        public ChangeDomainNameFeatureOptions(bool enabled, int maxDomainAddresses)
            : base(enabled)
        {
            MaxDomainAddresses = maxDomainAddresses;
        }

        public static ChangeDomainNameFeatureOptions CreateDefault()
        {
            return new ChangeDomainNameFeatureOptions(true, DefaultMaxDomainAddresses);
        }
    }
}
