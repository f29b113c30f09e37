/*
 * Shows an error raised while a job runs and collects the user's choice of what to do next: retry,
 * skip, cancel or stop. The constructor fills the title, the short message and the RTF details
 * from an error presentation built for the exception, and enables the buttons from the flags
 * passed in. It also wraps the retry, skip and cancel buttons in clickers. On first load the
 * details pane is collapsed and, if auto-clicks are enabled in settings, a delayed click is
 * scheduled on retry or on skip/cancel. Each button handler stores a decision and closes the form,
 * and the caller reads that decision through JobProcessDecision.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Controls;
using TelnoVik.LIT.KELite.Core.Gui;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Core.Tasks.ErrorPresentations;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.GUIControls.UserHelpingControls;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;

namespace TelnoVik.LIT.ReportsSender.Jobs
{
    /// <summary>
    /// Диалоговая форма для обработки исключений, возникающих при выполнении задания
    /// </summary>
    public class JobProcessDecisionForm : Form
    {
        /// <summary>
        /// InitializeComponent must run before the clickers are created, because they wrap the
        /// button instances it makes; only browser is null-checked.
        /// </summary>
        internal JobProcessDecisionForm(IJob job, JobExecutionAttemptsCounter jobExecutionAttemptsCounter, IJobErrorPresentationFactory jobErrorPresentationFactory, IReportsSenderSettingsProvider reportsSenderSettingsProvider, Exception exception, bool canRetry, bool canSkip, bool canCancel, [NotNull] IBrowser browser)
        {
            this.job = job;
            this.jobExecutionAttemptsCounter = jobExecutionAttemptsCounter;
            this.jobErrorPresentationFactory = jobErrorPresentationFactory;
            this.browser = browser ?? throw new ArgumentNullException(nameof(browser));
            InitializeComponent();
            var formButtonClicker = new FormButtonClicker(this);
            formButtonClicker.StopEvent += OnClickStopEvent;
            retryButtonClicker = formButtonClicker.CreateButtonClicker(retryButton);
            skipButtonClicker = formButtonClicker.CreateButtonClicker(skipButton);
            cancelButtonClicker = formButtonClicker.CreateButtonClicker(cancelButton);
            settings = reportsSenderSettingsProvider.Settings.JobFormAutoClicksSettings;
            Initialize(exception, canRetry, canSkip, canCancel);
            Load += JobProcessDecisionForm_Load;
        }

        /// <summary>
        /// Clears the shared attempt counter whenever the form-level clicker raises StopEvent.
        /// </summary>
        private void OnClickStopEvent()
        {
            jobExecutionAttemptsCounter.Clear();
        }

        private void RunPendingClicks()
        {
            var pause = settings.Pause;
            // Retry is auto-clicked only while the job can repeat, at most 3 attempts are counted
            // and the retry button is enabled; otherwise the form moves on.
            if(job.GetJobContinuationCapability().CanRepeatExecution(job) && jobExecutionAttemptsCounter.AttemptsCount <= 3 && retryButton.Enabled)
            {
                // The delay grows with the attempt count and is capped at 60: pause 10 with 2
                // attempts gives 20, and pause 30 with 3 attempts gives min(60, 90) = 60.
                var timeout = Math.Min(60, pause * jobExecutionAttemptsCounter.AttemptsCount);
                retryButtonClicker.PerformPendingClick(timeout);
            }
            else
            {
                MoveToNextJob(pause);
            }
        }

        private void MoveToNextJob(int pause)
        {
            // The counter is cleared before moving on, so a later error counts its attempts from
            // zero again.
            jobExecutionAttemptsCounter.Clear();
            // The choice comes from the job itself rather than from the canSkip/canCancel flags;
            // skip wins over cancel, and if neither is allowed no click is scheduled.
            if(job.CanSkip())
                skipButtonClicker.PerformPendingClick(pause);
            else if(job.CanCancel())
                cancelButtonClicker.PerformPendingClick(pause);
        }

        private void Initialize(Exception exception, bool canRetry, bool canSkip, bool canCancel)
        {
            // Replaces the designer's placeholder title.
            labelTitle.Text = "При выполнении задания \"" + job.Text() + "\" произошла ошибка:";

            var jobErrorPresentation = jobErrorPresentationFactory.Create(exception);
            messageTextBox.Text = jobErrorPresentation.TitleMessage;
            fullInfoTextBox.Rtf = jobErrorPresentation.GetRtfDetailedMessage(job, null);

            retryButton.Enabled = canRetry;
            skipButton.Enabled = canSkip;
            cancelButton.Enabled = canCancel;
            stopButton.Enabled = true;

            InitHelpLink(exception);
        }

        private void InitHelpLink(Exception exception)
        {
            // ищем ссылку на справку
            var exceptionWithLink = exception;
            // Walks the inner-exception chain to the first exception with a non-empty HelpLink;
            // the label stays hidden if none is found.
            while(exceptionWithLink != null && String.IsNullOrEmpty(exceptionWithLink.HelpLink))
                exceptionWithLink = exceptionWithLink.InnerException;
            helpLinkLabel.Visible = exceptionWithLink != null;

            if(exceptionWithLink != null)
                helpLinkLabel.Links.Add(0, helpLinkLabel.Text.Length, exceptionWithLink.HelpLink);
        }

        private void retryButton_Click(object sender, EventArgs e)
        {
            jobProcessDecision = JobProcessDecision.TryAgain;
            Close();
        }

        private void skipButton_Click(object sender, EventArgs e)
        {
            jobProcessDecision = JobProcessDecision.Skip;
            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            jobProcessDecision = JobProcessDecision.Cancel;
            Close();
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            // Closing through the title bar also leaves Undefined, and Esc maps to this button
            // through CancelButton.
            jobProcessDecision = JobProcessDecision.Undefined;
            Close();
        }

        private void detailsButton_Click(object sender, EventArgs e)
        {
            if(showingDetails)
                HideDetails();
            else
                ShowDetails();
        }

        private void JobProcessDecisionForm_Load(object sender, EventArgs e)
        {
            // Load is attached both here and in InitializeComponent, so the handler fires twice;
            // the flag lets its body run once.
            if(onLoaded)
                return;
            onLoaded = true;
            // The designer lays the details row out visible, so it is collapsed here before the
            // form is shown.
            HideDetails();
            if(settings.Enabled)
                RunPendingClicks();
        }

        private void ShowDetails()
        {
            // Limits are cleared first, otherwise the old minimum and maximum would clamp the new
            // height.
            ResetFormSizeLimits();

            detailsButton.Text = "<< Тех. информация";
            fullInfoTextBox.Visible = true;
            // Grows the form by the details row height, whose text box has a minimum height of
            // 300.
            Height += tableLayoutPanel.GetRowHeight(fullInfoTextBox);

            showingDetails = true;
            // The expanded height becomes the minimum, no maximum is set and maximize is allowed.
            MinimumSize = new Size(minimumWidth, Height);
            MaximumSize = new Size();
            MaximizeBox = true;
        }

        private void HideDetails()
        {
            // Returns to the normal state first, so the height subtraction applies to normal
            // bounds.
            if(WindowState == FormWindowState.Maximized)
                ChangeStateToNormal();

            ResetFormSizeLimits();

            detailsButton.Text = "Тех. информация >>";
            fullInfoTextBox.Visible = false;
            Height -= tableLayoutPanel.GetRowHeight(fullInfoTextBox);

            showingDetails = false;
            MinimumSize = new Size(minimumWidth, Height);
            // Locking the maximum height to the current height leaves only horizontal resizing.
            MaximumSize = new Size(int.MaxValue, Height);
            MaximizeBox = false;
        }

        private void ChangeStateToNormal()
        {
            // Keeps the bounds the window had while maximized, so it does not jump back to its
            // earlier normal size and position.
            var formWidth = Width;
            var formHeight = Height;
            var formLocation = Location;
            WindowState = FormWindowState.Normal;
            Width = formWidth;
            Height = formHeight;
            Location = formLocation;
        }

        private void ResetFormSizeLimits()
        {
            MinimumSize = new Size();
            MaximumSize = new Size();
        }

        private void helpLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var helpTopicPath = e.Link.LinkData as string;
            this.ShowHelpTopic(helpTopicPath, browser);
        }

        private void RichTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            browser.TryOpen(e.LinkText);
        }

        private void JobProcessDecisionForm_Resize(object sender, EventArgs e)
        {
            // Repaints child controls too.
            Invalidate(true);
        }

        /// <summary>
        /// Read after the form closes; it stays Undefined unless retry, skip or cancel was clicked.
        /// </summary>
        public JobProcessDecision JobProcessDecision => jobProcessDecision;

        #region WinForms

        private void InitializeComponent()
        {
            this.messageTextBox = new RichTextBoxCustom();
            this.retryButton = new ButtonAutoClick();
            this.skipButton = new ButtonAutoClick();
            this.cancelButton = new ButtonAutoClick();
            this.stopButton = new Button();
            this.detailsButton = new Button();
            this.labelTitle = new Label();
            this.buttonsPanel = new Panel();
            this.fullInfoTextBox = new RichTextBox();
            this.helpLinkLabel = new LinkLabel();
            this.tableLayoutPanel = new TableLayoutPanel();
            this.formPanel = new System.Windows.Forms.Panel();
            this.buttonsPanel.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.formPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // messageTextBox
            // 
            this.messageTextBox.BorderStyle = BorderStyle.FixedSingle;
            this.messageTextBox.Dock = DockStyle.Fill;
            this.messageTextBox.HideSelection = false;
            this.messageTextBox.Location = new Point(4, 20);
            this.messageTextBox.Margin = new Padding(0, 3, 0, 3);
            this.messageTextBox.MinimumSize = new Size(0, 80);
            this.messageTextBox.Name = "messageTextBox";
            this.messageTextBox.ReadOnly = true;
            this.messageTextBox.ScrollBars = RichTextBoxScrollBars.Vertical;
            this.messageTextBox.Size = new Size(569, 80);
            this.messageTextBox.TabIndex = 6;
            this.messageTextBox.Text = "текст ошибки";
            this.messageTextBox.LinkClicked += this.RichTextBox_LinkClicked;
            // 
            // retryButton
            // 
            this.retryButton.DialogResult = DialogResult.Cancel;
            this.retryButton.FlatStyle = FlatStyle.System;
            this.retryButton.Location = new Point(3, 3);
            this.retryButton.Margin = new Padding(0);
            this.retryButton.Name = "retryButton";
            this.retryButton.Size = new Size(87, 23);
            this.retryButton.TabIndex = 8;
            this.retryButton.Text = "Повторить";
            this.retryButton.Click += this.retryButton_Click;
            // 
            // skipButton
            // 
            this.skipButton.FlatStyle = FlatStyle.System;
            this.skipButton.Location = new Point(96, 3);
            this.skipButton.Margin = new Padding(0);
            this.skipButton.Name = "skipButton";
            this.skipButton.Size = new Size(87, 23);
            this.skipButton.TabIndex = 9;
            this.skipButton.Text = "Пропустить";
            this.skipButton.Click += this.skipButton_Click;
            // 
            // cancelButton
            // 
            this.cancelButton.FlatStyle = FlatStyle.System;
            this.cancelButton.Location = new Point(189, 3);
            this.cancelButton.Margin = new Padding(0);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(87, 23);
            this.cancelButton.TabIndex = 10;
            this.cancelButton.Text = "Отменить";
            this.cancelButton.Click += this.cancelButton_Click;
            // 
            // stopButton
            // 
            this.stopButton.FlatStyle = FlatStyle.System;
            this.stopButton.Location = new Point(282, 3);
            this.stopButton.Margin = new Padding(0);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new Size(87, 23);
            this.stopButton.TabIndex = 11;
            this.stopButton.Text = "Остановить";
            this.stopButton.Click += this.stopButton_Click;
            // 
            // detailsButton
            // 
            this.detailsButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.detailsButton.FlatStyle = FlatStyle.System;
            this.detailsButton.Location = new Point(443, 3);
            this.detailsButton.Margin = new Padding(0);
            this.detailsButton.Name = "detailsButton";
            this.detailsButton.Size = new Size(125, 23);
            this.detailsButton.TabIndex = 12;
            this.detailsButton.Text = "Тех. информация >>";
            this.detailsButton.Click += this.detailsButton_Click;
            // 
            // labelTitle
            // 
            this.labelTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelTitle.AutoSize = true;
            this.labelTitle.Location = new Point(3, 3);
            this.labelTitle.Margin = new Padding(0);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new Size(571, 13);
            this.labelTitle.TabIndex = 8;
            this.labelTitle.Text = "При выполнении задания {0} произошла ошибка:";
            // 
            // buttonsPanel
            // 
            this.buttonsPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.buttonsPanel.Controls.Add(this.detailsButton);
            this.buttonsPanel.Controls.Add(this.stopButton);
            this.buttonsPanel.Controls.Add(this.retryButton);
            this.buttonsPanel.Controls.Add(this.cancelButton);
            this.buttonsPanel.Controls.Add(this.skipButton);
            this.buttonsPanel.Location = new Point(3, 120);
            this.buttonsPanel.Margin = new Padding(0, 3, 0, 3);
            this.buttonsPanel.Name = "buttonsPanel";
            this.buttonsPanel.Size = new Size(571, 30);
            this.buttonsPanel.TabIndex = 14;
            // 
            // fullInfoTextBox
            // 
            this.fullInfoTextBox.BackColor = SystemColors.Control;
            this.fullInfoTextBox.BorderStyle = BorderStyle.FixedSingle;
            this.fullInfoTextBox.Dock = DockStyle.Fill;
            this.fullInfoTextBox.Location = new Point(3, 153);
            this.fullInfoTextBox.Margin = new Padding(0);
            this.fullInfoTextBox.MinimumSize = new Size(0, 300);
            this.fullInfoTextBox.Name = "fullInfoTextBox";
            this.fullInfoTextBox.ReadOnly = true;
            this.fullInfoTextBox.Size = new Size(571, 399);
            this.fullInfoTextBox.TabIndex = 14;
            this.fullInfoTextBox.Text = "полное описание ошибки";
            this.fullInfoTextBox.LinkClicked += this.RichTextBox_LinkClicked;
            // 
            // helpLinkLabel
            // 
            this.helpLinkLabel.AutoSize = true;
            this.helpLinkLabel.Location = new Point(3, 104);
            this.helpLinkLabel.Margin = new Padding(0);
            this.helpLinkLabel.Name = "helpLinkLabel";
            this.helpLinkLabel.Size = new Size(186, 13);
            this.helpLinkLabel.TabIndex = 13;
            this.helpLinkLabel.TabStop = true;
            this.helpLinkLabel.Text = "Инструкция по устранению ошибки";
            this.helpLinkLabel.LinkClicked += this.helpLinkLabel_LinkClicked;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.labelTitle, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.messageTextBox, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.helpLinkLabel, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.buttonsPanel, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.fullInfoTextBox, 0, 4);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Location = new Point(0, 0);
            this.tableLayoutPanel.Margin = new Padding(0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.Padding = new Padding(3);
            this.tableLayoutPanel.RowCount = 5;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.Size = new Size(577, 555);
            this.tableLayoutPanel.TabIndex = 15;
            // 
            // formPanel
            // 
            this.formPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.formPanel.Controls.Add(this.tableLayoutPanel);
            this.formPanel.Location = new Point(4, 5);
            this.formPanel.Name = "formPanel";
            this.formPanel.Size = new Size(577, 555);
            this.formPanel.TabIndex = 16;
            // 
            // JobProcessDecisionForm
            // 
            this.AcceptButton = this.retryButton;
            this.AutoScaleBaseSize = new Size(5, 13);
            this.CancelButton = this.stopButton;
            this.ClientSize = new Size(584, 561);
            this.Controls.Add(this.formPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "JobProcessDecisionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Ошибка";
            this.Load += this.JobProcessDecisionForm_Load;
            this.Resize += this.JobProcessDecisionForm_Resize;
            this.buttonsPanel.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.formPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private TableLayoutPanel tableLayoutPanel;
        private RichTextBoxCustom messageTextBox;
        private ButtonAutoClick retryButton;
        private ButtonAutoClick skipButton;
        private ButtonAutoClick cancelButton;
        private Button detailsButton;
        private Button stopButton;
        private Panel buttonsPanel;
        private Label labelTitle;
        private Panel formPanel;
        private LinkLabel helpLinkLabel;
        private RichTextBox fullInfoTextBox;

        #endregion

        /// <summary>
        /// Guards the Load handler against running twice.
        /// </summary>
        private bool onLoaded;
        private bool showingDetails;

        private JobProcessDecision jobProcessDecision = JobProcessDecision.Undefined;

        private readonly IJob job;
        private readonly JobExecutionAttemptsCounter jobExecutionAttemptsCounter;
        private readonly IJobErrorPresentationFactory jobErrorPresentationFactory;
        private readonly IBrowser browser;
        private readonly JobFormAutoClicksSettings settings;
        private readonly ButtonClicker retryButtonClicker;
        private readonly ButtonClicker skipButtonClicker;
        private readonly ButtonClicker cancelButtonClicker;
        /// <summary>
        /// Used as the minimum width in both the collapsed and expanded states.
        /// </summary>
        private const int minimumWidth = 600;
    }
}
