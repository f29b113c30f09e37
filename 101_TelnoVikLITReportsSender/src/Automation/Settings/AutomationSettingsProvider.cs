/*
 * Provides automation settings stored in the configured automation settings file, with defaults
 * and repairs. GetDefault builds a full set with documents-request automation off and both
 * adjustment-update automations on. Correct recreates missing sections and forces both
 * adjustment-update automations on. It also replaces unset or invalid launch delays and attempt
 * timeouts with per-section defaults. The documents-request DC types default to everything the DC
 * types provider returns.
 */
using System;
using System.Linq;

using JetBrains.Annotations;

using log4net;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using TelnoVik.LIT.KELite.Tools.IO;
using TelnoVik.LIT.KELite.Tools.SerializerTools;

namespace TelnoVik.LIT.ReportsSender.Automation.Settings
{
    public class AutomationSettingsProvider : SettingsProvider<AutomationSettings>, IAutomationSettingsProvider
    {
        public AutomationSettingsProvider([NotNull] IApplicationConfigurationLocation configurationLocation, [NotNull] IDCTypesProvider dcTypesProvider)
            : base(configurationLocation.AutomationSettingFile.GetPath(), true)
        {
            this.dcTypesProvider = dcTypesProvider ?? throw new ArgumentNullException(nameof(dcTypesProvider));
        }

        /// <summary>
        /// DCTypes is fetched from the provider on every call, so each default set gets its own
        /// array.
        /// </summary>
        protected override AutomationSettings GetDefault()
        {
            return new AutomationSettings
                {
                    DocumentsRequest = new DocumentsRequestAutomationSettings
                        {
                            IsON = false,
                            LaunchDelayInMinutes = documentsRequestLaunchDelay,
                            AttemptTimeoutInMinutes = documentsRequestAttemptTimeout,
                            DCTypes = dcTypesProvider.Get().ToArray()
                        },
                    DCAdjustmentsUpdateSettings = CreateDCAdjustmentsUpdateAutomationSettings(),
                    KewebMassSendingAdAdjustmentSettings = CreateKewebMassSendingAdAdjustmentSettings()
                };
        }

        protected override void Correct(AutomationSettings settings)
        {
            if (settings.DCAdjustmentsUpdateSettings == null)
                settings.DCAdjustmentsUpdateSettings = CreateDCAdjustmentsUpdateAutomationSettings();
            else
            {
                // A false value from the file is overridden, so this automation cannot be switched
                // off there.
                settings.DCAdjustmentsUpdateSettings.IsON = true;
                CorrectTimeouts(settings.DCAdjustmentsUpdateSettings, launchDelayInMinutes: adjustmentsSettingUpdateLaunchDelay, attemptTimeoutInMinutes: adjustmentsSettingUpdateAttemptTimeout);
            }

            if (settings.KewebMassSendingAdAdjustmentSettings == null)
                settings.KewebMassSendingAdAdjustmentSettings = CreateKewebMassSendingAdAdjustmentSettings();
            else
            {
                // Same rule as above for the ad-adjustment automation.
                settings.KewebMassSendingAdAdjustmentSettings.IsON = true;
                CorrectTimeouts(settings.KewebMassSendingAdAdjustmentSettings, launchDelayInMinutes: adjustmentsSettingUpdateLaunchDelay, attemptTimeoutInMinutes: adjustmentsSettingUpdateAttemptTimeout);
            }

            // Like the other sections, DocumentsRequest is recreated from defaults when null.
            if (settings.DocumentsRequest == null)
                settings.DocumentsRequest = GetDefault().DocumentsRequest;
            else
                CorrectTimeouts(settings.DocumentsRequest, launchDelayInMinutes: documentsRequestLaunchDelay, attemptTimeoutInMinutes: documentsRequestAttemptTimeout);
        }

        /// <summary>
        /// Also used by Correct when the section is missing; IsON true matches the value Correct
        /// forces on existing sections.
        /// </summary>
        private static DCAdjustmentsUpdateAutomationSettings CreateDCAdjustmentsUpdateAutomationSettings()
        {
            return new DCAdjustmentsUpdateAutomationSettings
                {
                    IsON = true,
                    LaunchDelayInMinutes = adjustmentsSettingUpdateLaunchDelay,
                    AttemptTimeoutInMinutes = adjustmentsSettingUpdateAttemptTimeout
                };
        }

        private static KewebMassSendingAdAdjustmentSettings CreateKewebMassSendingAdAdjustmentSettings()
        {
            return new KewebMassSendingAdAdjustmentSettings
                {
                    IsON = true,
                    LaunchDelayInMinutes = adjustmentsSettingUpdateLaunchDelay,
                    AttemptTimeoutInMinutes = adjustmentsSettingUpdateAttemptTimeout
                };
        }

        /// <summary>
        /// A launch delay of 0 or more is kept, while a negative one, including the -1 unset
        /// default, is replaced; the attempt timeout must be at least 1. Example: delay -1 and
        /// timeout 0 on DocumentsRequest become 10 and 10, and delay 5 with timeout 0 on an
        /// adjustment section become 5 and 30.
        /// </summary>
        private void CorrectTimeouts(AutomationSettingsBase settings, short launchDelayInMinutes, short attemptTimeoutInMinutes)
        {
            if (settings.LaunchDelayInMinutes < 0)
                settings.LaunchDelayInMinutes = launchDelayInMinutes;
            if (settings.AttemptTimeoutInMinutes < 1)
                settings.AttemptTimeoutInMinutes = attemptTimeoutInMinutes;
        }

        private readonly IDCTypesProvider dcTypesProvider;

        /// <summary>
        /// Defaults in minutes; the adjustment updates' launch delay of 0 passes the delay check in
        /// CorrectTimeouts unchanged.
        /// </summary>
        private const short documentsRequestLaunchDelay = 10;
        private const short documentsRequestAttemptTimeout = 10;
        private const short adjustmentsSettingUpdateLaunchDelay = 0;
        private const short adjustmentsSettingUpdateAttemptTimeout = 30;
    }
}
