/*
 * Shows a borderless form that, once it appears, runs a support-session command in the background
 * with the injected log, API, environment and account services. When the command reports back, the
 * form opens the returned support address in the browser and closes itself. Callers read
 * CreateSupportSessionCommandResult afterwards.
 */
using System;
using System.Windows.Forms;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Service;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.ReportsSender.Configurator;

namespace TelnoVik.LIT.ReportsSender.Support
{
    public class OpenSupportPageForm : WithCommandForm<CreateSupportSessionCommandResult>
    {
        public OpenSupportPageForm(
            [NotNull] IZippedLogsProvider zippedLogsProvider,
            [NotNull] IKELiteApiClientWithoutAuthenticationProvider keLiteApiClientProvider,
            [NotNull] IUserEnvironment userEnvironment,
            [NotNull] IAccountUtility accountUtility,
            [NotNull] IBrowser browser)
        {
            this.zippedLogsProvider = zippedLogsProvider ?? throw new ArgumentNullException(nameof(zippedLogsProvider));
            this.keLiteApiClientProvider = keLiteApiClientProvider ?? throw new ArgumentNullException(nameof(keLiteApiClientProvider));
            this.userEnvironment = userEnvironment ?? throw new ArgumentNullException(nameof(userEnvironment));
            this.accountUtility = accountUtility ?? throw new ArgumentNullException(nameof(accountUtility));
            this.browser = browser ?? throw new ArgumentNullException(nameof(browser));
            InitializeComponent();
            Icon = Images.ReportsSenderImagesAccessor.MainIcon.Icon;
            // Starts as a failed result, so a caller sees an error unless the callback stores a
            // real result.
            CreateSupportSessionCommandResult = new CreateSupportSessionCommandResult
                {
                    ErrorOccured = true
                };
        }

        [NotNull]
        public CreateSupportSessionCommandResult CreateSupportSessionCommandResult { get; private set; }

        /// <summary>
        /// Handles the Shown event wired in InitializeComponent, so the form is already visible
        /// while the long command runs.
        /// </summary>
        private void OpenSupportPageForm_Show(object sender, EventArgs eventArgs)
        {
            var command = new CreateSupportSessionCommand(zippedLogsProvider, keLiteApiClientProvider, userEnvironment, accountUtility);
            this.RunLongCommand(command, OnCreateSupportSessionCommandResultReceived, "Произошла ошибка");
        }

        private void OnCreateSupportSessionCommandResultReceived(bool enabledInputControls, Tools.ResultStatus resultStatus, CreateSupportSessionCommandResult result)
        {
            // If the callback reports input controls as disabled, it stores nothing, opens nothing
            // and leaves the form open.
            if (!enabledInputControls)
                return;
            // Only the OK and Error statuses replace the default result; any other status keeps
            // the preset ErrorOccured = true.
            if (resultStatus == Tools.ResultStatus.OK || resultStatus == Tools.ResultStatus.Error)
                CreateSupportSessionCommandResult = result;
            if (!result.ErrorOccured)
                browser.TryOpen(result.SupportWidgetUri);
            // Closes the form whether or not the browser was opened.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(425, 175);
            ControlBox = false;
            Cursor = Cursors.AppStarting;
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(4);
            MaximizeBox = false;
            Name = "OpenSupportPageForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Переход в техподдержку";
            Shown += OpenSupportPageForm_Show;
            ResumeLayout(false);
        }

        /// <summary>
        /// These services are held only to build the command when the form is shown.
        /// </summary>
        private readonly IZippedLogsProvider zippedLogsProvider;
        private readonly IKELiteApiClientWithoutAuthenticationProvider keLiteApiClientProvider;
        private readonly IUserEnvironment userEnvironment;
        private readonly IAccountUtility accountUtility;
        private readonly IBrowser browser;
        private System.ComponentModel.IContainer components;
    }
}
