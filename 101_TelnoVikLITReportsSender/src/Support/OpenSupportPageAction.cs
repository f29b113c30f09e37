/*
 * Main-form action that opens the support page. It records the click metric, shows the support
 * dialog modally, and once the dialog closes reads the session result to warn the user on error
 * and to report the upload outcome. The factory in this namespace builds it from the parent form
 * and the shared services, which are only stored here and handed on to the dialog.
 */
using System;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Service;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.ReportsSender.Actions;
using TelnoVik.LIT.ReportsSender.Support.Metrics;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Support
{
    public class OpenSupportPageAction : DialogMainFormAction
    {
        private readonly IZippedLogsProvider zippedLogsProvider;
        private readonly IKELiteApiClientWithoutAuthenticationProvider keLiteApiClientProvider;
        private readonly IUserEnvironment userEnvironment;
        private readonly IAccountUtility accountUtility;
        private readonly IBrowser browser;
        private readonly ISupportMetricsSender metricsSender;

        /// <summary>
        /// The base receives the action's caption, its description and an empty DCType array.
        /// </summary>
        public OpenSupportPageAction(Form parentForm,
                                     [NotNull] IEmbargoDetector embargoDetector,
                                     [NotNull] IZippedLogsProvider zippedLogsProvider,
                                     [NotNull] IKELiteApiClientWithoutAuthenticationProvider keLiteApiClientProvider,
                                     [NotNull] IUserEnvironment userEnvironment,
                                     [NotNull] IAccountUtility accountUtility,
                                     [NotNull] IBrowser browser,
                                     [NotNull] ISupportMetricsSender metricsSender)
            : base(parentForm, "Техподдержка", "Открыть страницу техподдержки", embargoDetector, new DCType[0])
        {
            this.zippedLogsProvider = zippedLogsProvider;
            this.keLiteApiClientProvider = keLiteApiClientProvider ?? throw new ArgumentNullException(nameof(keLiteApiClientProvider));
            this.userEnvironment = userEnvironment;
            this.accountUtility = accountUtility;
            this.browser = browser ?? throw new ArgumentNullException(nameof(browser));
            this.metricsSender = metricsSender ?? throw new ArgumentNullException(nameof(metricsSender));
        }

        protected override void ExecuteInternal()
        {
            // The view is SupportButton when the parent is the main form, and
            // SupportButtonInSingleSignForm for any other parent form.
            var caller = ParentForm is MainForm
                             ? MetricsConstant.Event.View.SupportButton
                             : MetricsConstant.Event.View.SupportButtonInSingleSignForm;
            // The click is recorded before the dialog opens, so it is counted even if the session
            // later fails.
            metricsSender.TrySubmitClickOpen(caller);
            var openSupportPageForm = new OpenSupportPageForm(
                zippedLogsProvider,
                keLiteApiClientProvider,
                userEnvironment,
                accountUtility,
                browser);
            // ShowDialog blocks until the form closes, so the result read below is the one the
            // form left behind.
            openSupportPageForm.ShowDialog();

            var createSupportSessionCommandResult = openSupportPageForm.CreateSupportSessionCommandResult;
            if(createSupportSessionCommandResult.ErrorOccured)
            {
                MessageBox.Show(
                    ParentForm,
                    "Произошла ошибка при открытии страницы техподдержки. " +
                    "Попробуйте позже или обратитесь в техподдержку иным способом, например через Экстерн.",
                    "Ошибка",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            // The upload metric is sent on both paths, after any error box is dismissed, with
            // Error or OK plus the time spent and the log size from the result.
            metricsSender.TrySubmitUploadFilesCompleted(
                createSupportSessionCommandResult.ErrorOccured ? UploadStatus.Error : UploadStatus.OK,
                createSupportSessionCommandResult.TimeSpent,
                createSupportSessionCommandResult.LogsSize);
        }
    }
}
