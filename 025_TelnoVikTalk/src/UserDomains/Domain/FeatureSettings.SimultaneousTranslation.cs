/*
 * Holds simultaneous translation settings: the base flags plus one switch that turns off the
 * notice about a missing translator.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public class SimultaneousTranslationFeatureSettings : FeatureSettings
    {
        internal SimultaneousTranslationFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        public static SimultaneousTranslationFeatureSettings Create(bool available, bool enabled) => new SimultaneousTranslationFeatureSettings(available, enabled);

        /// <summary>
        /// The defaults are not available but enabled, so the feature is off until availability is
        /// granted.
        /// </summary>
        public static SimultaneousTranslationFeatureSettings CreateDefault() => new SimultaneousTranslationFeatureSettings(available: false, enabled: true);

        public bool TranslatorMissingNotificationDisabled { get; set; }

        public override void SystemModify(FeatureSettings settings)
        {
            // Unlike the sibling types, a mismatched argument is ignored without an exception. In
            // that case the base fields are not copied either.
            if (settings is not SimultaneousTranslationFeatureSettings simTransSettings)
                return;

            TranslatorMissingNotificationDisabled = simTransSettings.TranslatorMissingNotificationDisabled;
            base.SystemModify(settings);
        }
    }
}
