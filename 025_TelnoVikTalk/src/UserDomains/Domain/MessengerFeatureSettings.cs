/*
 * Messenger feature flags with no extra settings. The internal constructor leaves Create and
 * CreateDefault for other assemblies, and CreateDefault starts unavailable and disabled, so
 * IsActive is false by default.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public class MessengerFeatureSettings : FeatureSettings
    {
        internal MessengerFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        public static MessengerFeatureSettings CreateDefault()
        {
            return new MessengerFeatureSettings(false, false);
        }

        public static MessengerFeatureSettings Create(bool available, bool enabled)
        {
            return new MessengerFeatureSettings(available, enabled);
        }
    }
}
