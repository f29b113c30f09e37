/*
 * Defines the whiteboard feature. Options hold the enabled flag, an AI switch and three display
 * toggles, and settings add availability, a license count and a feedback-poll flag. Create merges
 * a WhiteboardFeatureLimit (availability and license count) with options, and CreateOptions and
 * CreateLimit split them again. SystemModify copies the license count from another settings object
 * after the base update. The defaults turn AI features on unless EnvironmentSettings.IsOnPrem()
 * returns true.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.Platform.Billing.Tariffs;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class WhiteboardFeatureOptions : FeatureOptions, IFeatureOptions<WhiteboardFeatureOptions>
    {
        public WhiteboardFeatureOptions(
            bool enabled,
            bool aiFeaturesEnabled,
            bool disableUndistributedLicensesNotification,
            bool disableMainPageNavigation,
            bool disableWhiteboardsRecommendation)
            : base(enabled)
        {
            AiFeaturesEnabled = aiFeaturesEnabled;
            DisableUndistributedLicensesNotification = disableUndistributedLicensesNotification;
            DisableMainPageNavigation = disableMainPageNavigation;
            DisableWhiteboardsRecommendation = disableWhiteboardsRecommendation;
        }

        /// <summary>
        /// Example: if IsOnPrem() returns true, the result is enabled with AI off; otherwise both
        /// are on. All three display toggles start false.
        /// </summary>
        public static WhiteboardFeatureOptions CreateDefault()
        {
            return new WhiteboardFeatureOptions(true, !EnvironmentSettings.IsOnPrem(), false, false, false);
        }

        /// <summary>
        /// Init-only, so it can be set in the constructor or an object initializer but not changed
        /// afterwards.
        /// </summary>
        public bool AiFeaturesEnabled { get; init; }
        public bool DisableUndistributedLicensesNotification { get; set; }
        public bool DisableMainPageNavigation { get; set; }
        public bool DisableWhiteboardsRecommendation { get; set; }
    }

    [FeatureIdentity(FeatureType.Whiteboard, ProductType.Vcs)]
    public class WhiteboardFeatureSettings : FeatureSettings, IFeatureSettings<WhiteboardFeatureSettings, WhiteboardFeatureLimit, WhiteboardFeatureOptions>
    {
        [JsonConstructor]
        internal WhiteboardFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
        }

        /// <summary>
        /// Defaults are available and enabled. LicenseCount is left at its default value and the
        /// display toggles at false.
        /// </summary>
        public static WhiteboardFeatureSettings CreateDefault()
        {
            return new WhiteboardFeatureSettings(available: true, enabled: true)
            {
                AiFeaturesEnabled = !EnvironmentSettings.IsOnPrem(),
            };
        }

        /// <summary>
        /// All other flags keep their defaults here, including AiFeaturesEnabled as false whatever
        /// the environment.
        /// </summary>
        public static WhiteboardFeatureSettings Create(bool available, bool enabled, NumberLimit licenseCount)
        {
            return new WhiteboardFeatureSettings(available, enabled)
            {
                LicenseCount = licenseCount,
            };
        }

        /// <summary>
        /// Runs the base update first, then takes LicenseCount from the argument. The argument must
        /// be a WhiteboardFeatureSettings or the cast throws.
        /// </summary>
        public override void SystemModify(FeatureSettings settings)
        {
            base.SystemModify(settings);
            var whiteboardSettings = (WhiteboardFeatureSettings)settings;
            LicenseCount = whiteboardSettings.LicenseCount;
        }

        public NumberLimit LicenseCount { get; set; }
        public bool AiFeaturesEnabled { get; set; }
        /// <summary>
        /// No Create, CreateOptions or CreateLimit path reads or writes this flag, so it lives only
        /// on the settings object.
        /// </summary>
        public bool HideFeedbackPolls { get; set; }
        public bool DisableUndistributedLicensesNotification { get; set; }
        public bool DisableMainPageNavigation { get; set; }
        public bool DisableWhiteboardsRecommendation { get; set; }

        public static WhiteboardFeatureSettings Create(WhiteboardFeatureLimit limit, WhiteboardFeatureOptions options)
        {
            return new WhiteboardFeatureSettings(limit.Available, options.Enabled)
            {
                LicenseCount = limit.LicenseCount,
                AiFeaturesEnabled = options.AiFeaturesEnabled,
                DisableUndistributedLicensesNotification = options.DisableUndistributedLicensesNotification,
                DisableMainPageNavigation = options.DisableMainPageNavigation,
                DisableWhiteboardsRecommendation = options.DisableWhiteboardsRecommendation,
            };
        }

        public WhiteboardFeatureOptions CreateOptions()
        {
            return new WhiteboardFeatureOptions(Enabled, AiFeaturesEnabled, DisableUndistributedLicensesNotification, DisableMainPageNavigation, DisableWhiteboardsRecommendation);
        }

        /// <summary>
        /// Only availability and license count are carried; all option flags return through
        /// CreateOptions.
        /// </summary>
        public WhiteboardFeatureLimit CreateLimit()
        {
            return new WhiteboardFeatureLimit
            {
                Available = Available,
                LicenseCount = LicenseCount,
            };
        }
    }
}
