/*
 * Notes feature flags with no extra settings. CreateDefault starts available and enabled, so
 * IsActive is true, and Create passes both flags through the internal constructor.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public class NotesFeatureSettings : FeatureSettings
    {
        internal NotesFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        public static NotesFeatureSettings CreateDefault()
        {
            return new NotesFeatureSettings(true, true);
        }

        public static NotesFeatureSettings Create(bool available, bool enabled)
        {
            return new NotesFeatureSettings(available, enabled);
        }
    }
}
