/*
 * Timer settings with only the base flags. The default is both available and enabled.
 */
using TelnoVik.Talk.Common;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public class TimerFeatureSettings : FeatureSettings
    {
        internal TimerFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        public static TimerFeatureSettings CreateDefault()
        {
            return new TimerFeatureSettings(true, true);
        }
    }
}
