/*
 * Whiteboard feature limit with a license count. The default is available, with LicenseCount left
 * at default(NumberLimit), which behaves as a limited count of 0.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits
{
    public class WhiteboardFeatureLimit : FeatureLimit, IFeatureLimit<WhiteboardFeatureLimit>
    {
        public WhiteboardFeatureLimit()
        {
        }

        public NumberLimit LicenseCount { get; set; }

        public static WhiteboardFeatureLimit CreateDefault()
        {
            return new WhiteboardFeatureLimit {Available = true};
        }
    }
}
