/*
 * Defines options and settings for the personal data policy feature, in the same shape as the
 * other flag-only features. The options hold Enabled, and the settings hold Available and Enabled
 * and convert to and from a limit and options pair.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Platform.Billing.Tariffs;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class PersonalDataPolicyFeatureOptions : FeatureOptions, IFeatureOptions<PersonalDataPolicyFeatureOptions>
    {
        public PersonalDataPolicyFeatureOptions(bool enabled)
            : base(enabled)
        {
        }

        public static PersonalDataPolicyFeatureOptions CreateDefault()
        {
            // Options default to enabled.
            return new PersonalDataPolicyFeatureOptions(true);
        }
    }

    [FeatureIdentity(FeatureType.PersonalDataPolicy, ProductType.Vcs)]
    public class PersonalDataPolicyFeatureSettings : FeatureSettings, IFeatureSettings<PersonalDataPolicyFeatureSettings, PersonalDataPolicyFeatureLimit, PersonalDataPolicyFeatureOptions>
    {
        /// <summary>
        /// JSON constructor. It is internal, so other assemblies use the factories.
        /// </summary>
        [JsonConstructor]
        internal PersonalDataPolicyFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }


        public static PersonalDataPolicyFeatureSettings CreateDefault()
        {
            // The default is not available but enabled. Because the two flags are kept separately,
            // Enabled can be true while Available is false.
            return new PersonalDataPolicyFeatureSettings(false, true);
        }

        public static PersonalDataPolicyFeatureSettings Create(bool available, bool enabled)
        {
            return new PersonalDataPolicyFeatureSettings(available, enabled);
        }

        public static PersonalDataPolicyFeatureSettings Create(PersonalDataPolicyFeatureLimit limit, PersonalDataPolicyFeatureOptions options)
        {
            // Available comes from the limit and Enabled from the options, so changing the limit
            // leaves Enabled as the options set it.
            return new PersonalDataPolicyFeatureSettings(limit.Available, options.Enabled);
        }

        public PersonalDataPolicyFeatureOptions CreateOptions()
        {
            return new PersonalDataPolicyFeatureOptions(Enabled);
        }

        public PersonalDataPolicyFeatureLimit CreateLimit()
        {
            return new PersonalDataPolicyFeatureLimit(Available);
        }
    }
}
