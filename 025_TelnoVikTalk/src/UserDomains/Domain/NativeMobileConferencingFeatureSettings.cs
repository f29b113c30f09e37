/*
 * Native mobile conferencing flags with no extra settings. CreateDefault starts available but
 * disabled, so IsActive is false until Modify(true) turns Enabled on. Create passes both flags
 * through the internal constructor.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public class NativeMobileConferencingFeatureSettings : FeatureSettings
    {
        internal NativeMobileConferencingFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        public static NativeMobileConferencingFeatureSettings CreateDefault()
        {
            return new NativeMobileConferencingFeatureSettings(true, false);
        }

        public static NativeMobileConferencingFeatureSettings Create(bool available, bool enabled)
        {
            return new NativeMobileConferencingFeatureSettings(available, enabled);
        }
    }
}
