// TelnoVik.LIT.KELite.Core.Service.Metrics: the names the program's metric events are filed under at the reporting
// service: the topic, and the event path (category, action, label, and the view the event comes from).
namespace TelnoVik.LIT.KELite.Core.Service.Metrics
{
    /// <summary>
    /// Holds only nested enums: Topic sits beside Event, and each part of an event's path is a
    /// separate enum under Event, so callers write MetricsConstant.Event.Category,
    /// MetricsConstant.Event.Action and so on.
    /// </summary>
    public static class MetricsConstant
    {
        /// <summary>
        /// Members are numbered by position from zero: Default_Key is 0 and
        /// OpenPfrMigrationFormByUser is 7. Adding or moving a member anywhere but at the end
        /// renumbers every member after it.
        /// </summary>
        public enum Topic
        {
            Default_Key,
            Startup,
            UserAction,
            AboutOrg,
            Support_Key,
            ECSFeatures,
            ECSUpdateNotifications,
            OpenPfrMigrationFormByUser
        }

        public static class Event
        {
            /// <summary>
            /// Numbered by position as well, from Application at 0 to DocflowsAddition at 13. The
            /// Event_ prefix on three members is part of their names as written, and ToString
            /// returns it as written.
            /// </summary>
            public enum Category
            {
                Application,
                Button,
                ReportsSender,
                ReportsSenderBatch,
                ECSNotifications,
                Event_UserAction,
                Event_PfrMigration,
                Event_RequestPackagesForPeriodMetricsSender,
                UsersAndOrganizationsWindow,
                AddOrganizationWindow,
                EditOrganizationWindow,
                KELiteWebEditor,
                DocflowsReceiving,
                DocflowsAddition
            }

            /// <summary>
            /// None comes first, so it is 0 and is the value of any Action field that is never set.
            /// </summary>
            public enum Action
            {
                None,
                Launch,
                Shutdown,
                Addition,
                Open,
                Show,
                Click,
                Close,
                UploadFilesCompleted,
                PreparePfrReport,
                MassiveRequestFnsNewsForPeriodButtonClick,
                OpenPfrMigrationForm,
                MigrationFormShowed,
                PfrMigrationFormButtonClickByUser,
                DoubleClick,
                Change,
                DocflowsListReceived,
                DocflowReceived,
                DocflowNotReceived
            }

            /// <summary>
            /// NotificationName_Unknown is 0, so a Label that is never set reads as it.
            /// </summary>
            public enum Label
            {
                NotificationName_Unknown,
                OldArchiveAdNotification,
                SfrRemovalNotification,
                FssRemovalNotification,
                LettersRemovalNotification,
                DeprecationWarningRibbon,
                KewebMassOperationsNotification,
                ProposeRecommendationToAnswerAtJobWindowClose,
                QuestionnaireAnswerButton,
                QuestionnaireLaterButton,
                StartEditingReportButton,
                CancelEditingReportButton,
                CloseEditingReportFormButton,
                StartupSettings,
                RequestManuallyButtonClick,
                DecryptedContentStatistic,
                OpenPfrMigrationFromMainMenu,
                PfrMigrationFormShowed,
                DontShowAgain,
                RemindMeLater,
                StartMigration,
                PauseMigration,
                ResumeMigration,
                PressOkOnWarning,
                ManuallySend,
                Abort,
                /// <summary>
                /// Label.Close and Action.Close are members of different enum types. Each keeps its
                /// own number, and one cannot be used where the other is expected without a cast.
                /// </summary>
                Close,
                Begin,
                End,
                AddNewOrgButton,
                AddButton,
                CloseButton,
                ChangeOrgButton,
                EditWarrantForOrgCertificateLink,
                EditWarrantForPersonCertificateLink,
                WebEditor,
                ReceiveForActiveAccountsButton,
                ReceiveForAccountButton,
                ReceiveWithSelectPeriodButton,
                SendAndReceiveButton,
                CheckAndReceiveButton,
                DocflowNotReceivedDetails,
                BadDCInfosForm,
                RemoveBadDCsButton,
                RetryBadDCsButton,
                CopyBadDCsButton,
                RetryUnreceivedDocumentButton
            }

            /// <summary>
            /// SupportButton is 0 and so is the default View. The three PfrMigrationForm_ members
            /// keep their underscores in their names.
            /// </summary>
            public enum View
            {
                SupportButton,
                SupportButtonInSingleSignForm,
                PfrMigrationForm_OfferShowed,
                PfrMigrationForm_ProgressShowed,
                PfrMigrationForm_OpenFromMainMenuWarning
            }
        }
    }
}
