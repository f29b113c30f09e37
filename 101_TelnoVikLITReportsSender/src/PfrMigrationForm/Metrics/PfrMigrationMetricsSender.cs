/*
 * Sends one fixed metrics event for each migration-form interaction through the injected metrics
 * sender, and none of the events carries variables. Every event uses the PFR-migration category;
 * the methods differ only in topic, action, label and an optional view tag. Button clicks share
 * one action and are told apart by label. Their view tag records whether the offer screen or the
 * progress screen was showing. Nothing here catches exceptions, so a failing send reaches the
 * caller.
 */
using System;
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using EventCategory = TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant.Event.Category;
using EventAction = TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant.Event.Action;
using EventLabel = TelnoVik.LIT.KELite.Core.Service.Metrics.MetricsConstant.Event.Label;

namespace TelnoVik.LIT.ReportsSender.PfrMigrationForm.Metrics
{
    public class PfrMigrationMetricsSender : IPfrMigrationMetricsSender
    {
        public PfrMigrationMetricsSender([NotNull] IMetricsSender metricsSender)
        {
            this.metricsSender = metricsSender ?? throw new ArgumentNullException("metricsSender");
        }

        /// <summary>
        /// This is the only method that passes the main-menu warning view. Its action is
        /// OpenPfrMigrationForm rather than the shared button-click action.
        /// </summary>
        public void SubmitOpenMigrationFormFromMainMenu()
        {
            metricsSender.Event
                .WithTopicKey(MetricsConstant.Topic.UserAction)
                .WithEventPath(EventCategory.Event_PfrMigration, EventAction.OpenPfrMigrationForm, EventLabel.OpenPfrMigrationFromMainMenu, MetricsConstant.Event.View.PfrMigrationForm_OpenFromMainMenuWarning)
                .WithVariables(null)
                .Send();
        }

        /// <summary>
        /// This is the only event sent under the OpenPfrMigrationFormByUser topic instead of
        /// UserAction, and it carries no view tag.
        /// </summary>
        public void SubmitMigrationFormShowed()
        {
            metricsSender.Event
                .WithTopicKey(MetricsConstant.Topic.OpenPfrMigrationFormByUser)
                .WithEventPath(EventCategory.Event_PfrMigration, EventAction.MigrationFormShowed, EventLabel.PfrMigrationFormShowed)
                .WithVariables(null)
                .Send();
        }

        /// <summary>
        /// The offer-screen buttons (this one, remind-later, start and close) pass the OfferShowed
        /// view, so only the label distinguishes them.
        /// </summary>
        public void SubmitDontShowAgainButton()
        {
            metricsSender.Event
                .WithTopicKey(MetricsConstant.Topic.UserAction)
                .WithEventPath(EventCategory.Event_PfrMigration, EventAction.PfrMigrationFormButtonClickByUser, EventLabel.DontShowAgain, MetricsConstant.Event.View.PfrMigrationForm_OfferShowed)
                .WithVariables(null)
                .Send();
        }

        public void SubmitRemindLaterButton()
        {
            metricsSender.Event
                .WithTopicKey(MetricsConstant.Topic.UserAction)
                .WithEventPath(EventCategory.Event_PfrMigration, EventAction.PfrMigrationFormButtonClickByUser, EventLabel.RemindMeLater, MetricsConstant.Event.View.PfrMigrationForm_OfferShowed)
                .WithVariables(null)
                .Send();
        }

        public void SubmitStartMigrationButton()
        {
            metricsSender.Event
                .WithTopicKey(MetricsConstant.Topic.UserAction)
                .WithEventPath(EventCategory.Event_PfrMigration, EventAction.PfrMigrationFormButtonClickByUser, EventLabel.StartMigration, MetricsConstant.Event.View.PfrMigrationForm_OfferShowed)
                .WithVariables(null)
                .Send();
        }

        /// <summary>
        /// The progress-screen buttons (pause, OK, resume, go-to-web and continue-in-Lite) pass the
        /// ProgressShowed view instead.
        /// </summary>
        public void SubmitPauseMigrationButton()
        {
            metricsSender.Event
                .WithTopicKey(MetricsConstant.Topic.UserAction)
                .WithEventPath(EventCategory.Event_PfrMigration, EventAction.PfrMigrationFormButtonClickByUser, EventLabel.PauseMigration, MetricsConstant.Event.View.PfrMigrationForm_ProgressShowed)
                .WithVariables(null)
                .Send();
        }

        /// <summary>
        /// Recorded under the PressOkOnWarning label.
        /// </summary>
        public void SubmitOKButton()
        {
            metricsSender.Event
                .WithTopicKey(MetricsConstant.Topic.UserAction)
                .WithEventPath(EventCategory.Event_PfrMigration, EventAction.PfrMigrationFormButtonClickByUser, EventLabel.PressOkOnWarning, MetricsConstant.Event.View.PfrMigrationForm_ProgressShowed)
                .WithVariables(null)
                .Send();
        }

        /// <summary>
        /// Labelled Close and tagged with the OfferShowed view.
        /// </summary>
        public void SubmitPressXButton()
        {
            metricsSender.Event
                .WithTopicKey(MetricsConstant.Topic.UserAction)
                .WithEventPath(EventCategory.Event_PfrMigration, EventAction.PfrMigrationFormButtonClickByUser, EventLabel.Close, MetricsConstant.Event.View.PfrMigrationForm_OfferShowed)
                .WithVariables(null)
                .Send();
        }

        public void SubmitResumeMigrationButton()
        {
            metricsSender.Event
                .WithTopicKey(MetricsConstant.Topic.UserAction)
                .WithEventPath(EventCategory.Event_PfrMigration, EventAction.PfrMigrationFormButtonClickByUser, EventLabel.ResumeMigration, MetricsConstant.Event.View.PfrMigrationForm_ProgressShowed)
                .WithVariables(null)
                .Send();
        }

        /// <summary>
        /// Recorded under the ManuallySend label, so dashboards will not find a label named after
        /// the web.
        /// </summary>
        public void SubmitGoToWebButton()
        {
            metricsSender.Event
                .WithTopicKey(MetricsConstant.Topic.UserAction)
                .WithEventPath(EventCategory.Event_PfrMigration, EventAction.PfrMigrationFormButtonClickByUser, EventLabel.ManuallySend, MetricsConstant.Event.View.PfrMigrationForm_ProgressShowed)
                .WithVariables(null)
                .Send();
        }

        /// <summary>
        /// Recorded under the Abort label, although the method name speaks of continuing.
        /// </summary>
        public void SubmitContinueInLiteButton()
        {
            metricsSender.Event
                .WithTopicKey(MetricsConstant.Topic.UserAction)
                .WithEventPath(EventCategory.Event_PfrMigration, EventAction.PfrMigrationFormButtonClickByUser, EventLabel.Abort, MetricsConstant.Event.View.PfrMigrationForm_ProgressShowed)
                .WithVariables(null)
                .Send();
        }

        /// <summary>
        /// Begin and End bracket the decrypted-content sending process. Both use EventAction.None
        /// and no view, so only the label separates the pair.
        /// </summary>
        public void SubmitBeginDecryptedContentSendingProcess()
        {
            metricsSender.Event
                .WithTopicKey(MetricsConstant.Topic.UserAction)
                .WithEventPath(EventCategory.Event_PfrMigration, EventAction.None, EventLabel.Begin)
                .WithVariables(null)
                .Send();
        }

        public void SubmitEndDecryptedContentSendingProcess()
        {
            metricsSender.Event
                .WithTopicKey(MetricsConstant.Topic.UserAction)
                .WithEventPath(EventCategory.Event_PfrMigration, EventAction.None, EventLabel.End)
                .WithVariables(null)
                .Send();
        }

        private readonly IMetricsSender metricsSender;
    }
}
