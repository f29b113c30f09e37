/*
 * Sealed feature limit for user groups. It can be built with no arguments or with an explicit
 * flag, and its default instance has the feature off.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits
{
    public sealed class UsersGroupsFeatureLimit : FeatureLimit, IFeatureLimit<UsersGroupsFeatureLimit>
    {
        public UsersGroupsFeatureLimit()
        {
        }

        public UsersGroupsFeatureLimit(bool available)
            : base(available)
        {
        }

        public static UsersGroupsFeatureLimit CreateDefault()
        {
            // Off by default, so a tariff has to turn it on explicitly.
            return new UsersGroupsFeatureLimit(false);
        }
    }
}
