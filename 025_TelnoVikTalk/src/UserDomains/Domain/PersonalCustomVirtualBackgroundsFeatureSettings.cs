/*
 * Personal custom virtual background flags with no extra settings. CreateDefault starts available
 * and enabled, so IsActive is true, and Create passes both flags through the internal constructor.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public class PersonalCustomVirtualBackgroundsFeatureSettings : FeatureSettings
    {
        internal PersonalCustomVirtualBackgroundsFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        public static PersonalCustomVirtualBackgroundsFeatureSettings CreateDefault()
        {
            return new PersonalCustomVirtualBackgroundsFeatureSettings(true, true);
        }

        public static PersonalCustomVirtualBackgroundsFeatureSettings Create(bool available, bool enabled)
        {
            return new PersonalCustomVirtualBackgroundsFeatureSettings(available, enabled);
        }
    }
}
