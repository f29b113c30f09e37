/*
 * Feature limit with nothing beyond the base availability flag; its default turns the feature on.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits
{
    public class UserAttributesFeatureLimit : FeatureLimit, IFeatureLimit<UserAttributesFeatureLimit>
    {
        public UserAttributesFeatureLimit()
            : base()
        {
        }

        public UserAttributesFeatureLimit(bool available)
            : base(available)
        {
        }

        public static UserAttributesFeatureLimit CreateDefault()
        {
            return new UserAttributesFeatureLimit(true);
        }
    }
}
