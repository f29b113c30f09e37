/*
 * Declares a feature settings subtype whose CreateDefault factory returns an instance already
 * marked both available and enabled.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public class ActivityMetricsFeatureSettings : FeatureSettings
    {
        public static ActivityMetricsFeatureSettings CreateDefault()
        {
            return new ActivityMetricsFeatureSettings
            {
                Available = true,
                Enabled = true
            };
        }
    }
}
