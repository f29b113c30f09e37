/*
 * Domain-name change feature settings: the base availability and enabled flags plus
 * MaxDomainAddresses. Create(limit, options) takes Available from the limit and takes Enabled and
 * MaxDomainAddresses from the options. CreateLimit returns availability alone and CreateOptions
 * returns the other two, so the address count travels only on the options side.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Common.Attributes;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [FeatureIdentity(FeatureType.ChangeDomainName, ProductType.Vcs)]
    public class ChangeDomainNameFeatureSettings : FeatureSettings, IFeatureSettings<ChangeDomainNameFeatureSettings, ChangeDomainNameFeatureLimit, ChangeDomainNameFeatureOptions>
    {
        [JsonConstructor]
        internal ChangeDomainNameFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        /// <summary>
        /// Starts at the options default of 5, so instances from CreateDefault, Create(bool, bool)
        /// or the JSON constructor hold 5 until the value is set.
        /// </summary>
        public int MaxDomainAddresses { get; set; } = ChangeDomainNameFeatureOptions.CreateDefault().MaxDomainAddresses;

        public static ChangeDomainNameFeatureSettings CreateDefault()
        {
            // The default is available and enabled with 5 addresses.
            return new ChangeDomainNameFeatureSettings(true, true);
        }

        public static ChangeDomainNameFeatureSettings Create(bool available, bool enabled)
        {
            return new ChangeDomainNameFeatureSettings(available, enabled);
        }

        public static ChangeDomainNameFeatureSettings Create(ChangeDomainNameFeatureLimit limit, ChangeDomainNameFeatureOptions options)
        {
            return new ChangeDomainNameFeatureSettings(limit.Available, options.Enabled)
            {
                MaxDomainAddresses = options.MaxDomainAddresses,
            };
        }

        public ChangeDomainNameFeatureOptions CreateOptions()
        {
            return new ChangeDomainNameFeatureOptions(Enabled, MaxDomainAddresses);
        }

        public ChangeDomainNameFeatureLimit CreateLimit()
        {
            return new ChangeDomainNameFeatureLimit(Available);
        }
    }
}
