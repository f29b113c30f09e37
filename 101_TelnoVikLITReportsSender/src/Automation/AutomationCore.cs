/*
 * Starts and stops three scheduled automations as one unit: documents requests, DC adjustments
 * updates and Keweb mass-sending ad adjustment updates. Start reads the settings and hands each
 * automation its own section of them, while Stop calls Stop on all three without consulting
 * settings. The automations are supplied from outside, so this class holds no scheduling state of
 * its own.
 */
using System;

using JetBrains.Annotations;

using TelnoVik.LIT.ReportsSender.Automation.Settings;

namespace TelnoVik.LIT.ReportsSender.Automation
{
    public class AutomationCore : IAutomationCore
    {
        public AutomationCore([NotNull] IAutomationSettingsProvider settingsProvider,
                              [NotNull] IDocumentsRequestAutomation documentsRequestAutomation,
                              [NotNull] IDCAdjustmentsUpdateAutomation dcAdjustmentsUpdateAutomation,
                              [NotNull] IKewebMassSendingAdAdjustmentUpdateAutomation massSendingAdAdjustmentUpdateAutomation)
        {
            this.settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
            this.documentsRequestAutomation = documentsRequestAutomation ?? throw new ArgumentNullException(nameof(documentsRequestAutomation));
            this.dcAdjustmentsUpdateAutomation = dcAdjustmentsUpdateAutomation ?? throw new ArgumentNullException(nameof(dcAdjustmentsUpdateAutomation));
            this.massSendingAdAdjustmentUpdateAutomation = massSendingAdAdjustmentUpdateAutomation ?? throw new ArgumentNullException(nameof(massSendingAdAdjustmentUpdateAutomation));
        }

        public void Start()
        {
            // Settings is read once per Start call, and the same object supplies the sections for
            // all three automations.
            var settings = settingsProvider.Settings;
            // Only the documents-request automation is gated by an on/off flag; the other two are
            // started unconditionally.
            if (settings.DocumentsRequest.IsON)
                documentsRequestAutomation.Start(settings.DocumentsRequest);
            dcAdjustmentsUpdateAutomation.Start(settings.DCAdjustmentsUpdateSettings);
            massSendingAdAdjustmentUpdateAutomation.Start(settings.KewebMassSendingAdAdjustmentSettings);
        }

        public void Stop()
        {
            // Stop goes to all three even when documents requests were never started because IsON
            // was false, so each automation's Stop must cope with not having been started.
            documentsRequestAutomation.Stop();
            dcAdjustmentsUpdateAutomation.Stop();
            massSendingAdAdjustmentUpdateAutomation.Stop();
        }

        private readonly IAutomationSettingsProvider settingsProvider;
        private readonly IDocumentsRequestAutomation documentsRequestAutomation;
        private readonly IDCAdjustmentsUpdateAutomation dcAdjustmentsUpdateAutomation;
        private readonly IKewebMassSendingAdAdjustmentUpdateAutomation massSendingAdAdjustmentUpdateAutomation;
    }
}
