/*
 * Shows the background jobs held by an IJobExecutionController in a virtual list view, and
 * collects failed jobs, each with the user's decision, in a separate error list. Outside code
 * feeds the form through OnJobsChanged, OnProgressChanged, OnJobCompleted,
 * OnJobFailedAndUserMadeDecision and OnWorkCompleted, while JobChangedEvent notifications redraw
 * single rows. jobItems is the snapshot behind every row index, and errorItems maps each failed
 * job to its entry in errorListBox, so the two must change together. The action button takes its
 * caption and its behaviour from the controller's current action type, and the cancel button
 * passes the selected jobs to the controller. Closing only hides the form, so one instance is
 * reused by every Show call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.CommandListBox;
using TelnoVik.LIT.ReportsSender.Gui.Questionnaires;
using TelnoVik.LIT.ReportsSender.Images.tasks;
using TelnoVik.LIT.ReportsSender.Views.DCList.Notifications;
using TelnoVik.LIT.KELite.Core.Docflows.Receiving.Jobs.Docflow;
using TelnoVik.LIT.KELite.Core.Gui;
using TelnoVik.LIT.KELite.Core.Jobs;
using TelnoVik.LIT.KELite.Core.Metrics.DCs.Receiving;
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.Job;
using TelnoVik.LIT.KELite.Core.Tasks;
using TelnoVik.LIT.KELite.Core.Tasks.ErrorPresentations;
using TelnoVik.LIT.KELite.Tools.Assertions;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.EventsNotifier;
using TelnoVik.LIT.KELite.Tools.Exceptions;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.Jobs
{
    /// <summary>
    /// Окно, в котором отображаются операции в план обработке в фоновом режиме
    /// </summary>
    public class JobBackgroundWorkerForm : Form, IEventSubscriber<JobChangedEvent>
    {
        #region Designer Fields

        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.TabPage jobTabPage;
        private System.Windows.Forms.TabPage errorTabPage;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Label progressLabel;
        private System.Windows.Forms.Button actionButton;
        private CommandListBox errorListBox;
        private System.Windows.Forms.Button showDetailsButton;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.ColumnHeader jobColumnHeader;
        private System.Windows.Forms.Button cancelJobButton;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Panel mainPanel;
        private ListViewDoubleBuffered jobListView;
        private ArchiveAdNotificationUserControl archiveAdNotificationUserControl;

        #endregion

        #region Private Fields

        /// <summary>
        /// Supplies the action type, the busy state and the unfinished-jobs flag, and receives the
        /// start, stop and per-job cancel requests.
        /// </summary>
        private readonly IJobExecutionController jobController;

        /// <summary>
        /// Owner window: the form is centred on it and shown over it, and it gets focus back when
        /// the form is hidden without a questionnaire.
        /// </summary>
        private readonly MainForm mainForm;

        private readonly IQuestionnaireFormDisplayDetector questionnaireFormDisplayDetector;
        private readonly IQuestionnaireFormSingleton questionnaireFormSingleton;
        private readonly IRequestDocflowsMetricsSender requestDocflowsMetricsSender;
        private readonly IBrowser browser;

        /// <summary>
        /// Snapshot of the job list, replaced as a whole in OnJobsChanged. Virtual rows are fetched
        /// from it by index, so jobListView.VirtualListSize must always equal its Count.
        /// </summary>
        private List<IJob> jobItems = new List<IJob>();
        /// <summary>
        /// Each value is the same holder instance that was added to errorListBox, so removing a job
        /// here must be mirrored there and the other way round.
        /// </summary>
        private readonly Dictionary<IJob, FailedJobHolder> errorItems = new Dictionary<IJob, FailedJobHolder>();

        #endregion

        #region Public Constructors

        public JobBackgroundWorkerForm(
            [NotNull] IJobExecutionController jobController,
            [NotNull] MainForm mainForm,
            [NotNull] IQuestionnaireFormDisplayDetector questionnaireFormDisplayDetector,
            [NotNull] IQuestionnaireFormSingleton questionnaireFormSingleton,
            [NotNull] IRequestDocflowsMetricsSender requestDocflowsMetricsSender,
            [NotNull] IBrowser browser)
        {
            this.jobController = jobController ?? throw new ArgumentNullException(nameof(jobController));
            this.mainForm = mainForm ?? throw new ArgumentNullException(nameof(mainForm));
            this.questionnaireFormDisplayDetector = questionnaireFormDisplayDetector ?? throw new ArgumentNullException(nameof(questionnaireFormDisplayDetector));
            this.questionnaireFormSingleton = questionnaireFormSingleton ?? throw new ArgumentNullException(nameof(questionnaireFormSingleton));
            this.requestDocflowsMetricsSender = requestDocflowsMetricsSender ?? throw new ArgumentNullException(nameof(requestDocflowsMetricsSender));
            this.browser = browser ?? throw new ArgumentNullException(nameof(browser));

            // InitializeComponent must run first, because the icon, image list and tooltip steps
            // below use the controls and the components container it creates.
            InitializeComponent();
            Icon = Images.ReportsSenderImagesAccessor.MainIcon.Icon;
            InitializeImageList();
            ConfigureListViewToolTip();
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// jobListView runs in VirtualMode, so it stores no items; each row is built on demand in
        /// JobListViewOnRetrieveVirtualItem from jobItems. The error list's double click uses the
        /// same handler as the details button.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.actionButton = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.progressLabel = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.jobTabPage = new System.Windows.Forms.TabPage();
            this.cancelJobButton = new System.Windows.Forms.Button();
            this.jobListView = new ListViewDoubleBuffered();
            this.jobColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.errorTabPage = new System.Windows.Forms.TabPage();
            this.showDetailsButton = new System.Windows.Forms.Button();
            this.errorListBox = new CommandListBox();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.archiveAdNotificationUserControl = new ArchiveAdNotificationUserControl();
            this.tabControl.SuspendLayout();
            this.jobTabPage.SuspendLayout();
            this.errorTabPage.SuspendLayout();
            this.mainPanel.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // actionButton
            // 
            this.actionButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.actionButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.actionButton.Location = new System.Drawing.Point(485, 24);
            this.actionButton.Name = "actionButton";
            this.actionButton.Size = new System.Drawing.Size(104, 23);
            this.actionButton.TabIndex = 1;
            this.actionButton.Text = "action";
            this.actionButton.Click += new System.EventHandler(this.actionButton_Click);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.progressBar.Location = new System.Drawing.Point(8, 24);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(457, 23);
            this.progressBar.TabIndex = 2;
            // 
            // progressLabel
            // 
            this.progressLabel.AutoSize = true;
            this.progressLabel.Location = new System.Drawing.Point(8, 7);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new System.Drawing.Size(152, 13);
            this.progressLabel.TabIndex = 3;
            this.progressLabel.Text = "Выполняется задача 5 из 10";
            this.progressLabel.Visible = false;
            // 
            // tabControl
            // 
            this.tabControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tabControl.Controls.Add(this.jobTabPage);
            this.tabControl.Controls.Add(this.errorTabPage);
            this.tabControl.Location = new System.Drawing.Point(8, 59);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(585, 242);
            this.tabControl.TabIndex = 5;
            // 
            // jobTabPage
            // 
            this.jobTabPage.Controls.Add(this.cancelJobButton);
            this.jobTabPage.Controls.Add(this.jobListView);
            this.jobTabPage.Location = new System.Drawing.Point(4, 22);
            this.jobTabPage.Name = "jobTabPage";
            this.jobTabPage.Size = new System.Drawing.Size(577, 216);
            this.jobTabPage.TabIndex = 0;
            this.jobTabPage.Text = "Задачи";
            // 
            // cancelJobButton
            // 
            this.cancelJobButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.cancelJobButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cancelJobButton.Location = new System.Drawing.Point(8, 186);
            this.cancelJobButton.Name = "cancelJobButton";
            this.cancelJobButton.Size = new System.Drawing.Size(104, 23);
            this.cancelJobButton.TabIndex = 2;
            this.cancelJobButton.Text = "Отменить задачу";
            this.cancelJobButton.Click += new System.EventHandler(this.cancelJobButton_Click);
            // 
            // jobListView
            // 
            this.jobListView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.jobListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.jobColumnHeader });
            this.jobListView.FullRowSelect = true;
            this.jobListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.jobListView.HideSelection = false;
            this.jobListView.Location = new System.Drawing.Point(0, 0);
            this.jobListView.Name = "jobListView";
            this.jobListView.Size = new System.Drawing.Size(577, 180);
            this.jobListView.SmallImageList = this.imageList;
            this.jobListView.TabIndex = 1;
            this.jobListView.UseCompatibleStateImageBehavior = false;
            this.jobListView.View = System.Windows.Forms.View.Details;
            this.jobListView.VirtualMode = true;
            this.jobListView.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.JobListViewOnRetrieveVirtualItem);
            this.jobListView.SelectedIndexChanged += new System.EventHandler(this.jobListView_SelectedIndexChanged);
            this.jobListView.VirtualItemsSelectionRangeChanged += new System.Windows.Forms.ListViewVirtualItemsSelectionRangeChangedEventHandler(this.jobListView_VirtualItemsSelectionRangeChanged);
            this.jobListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.jobListView_KeyDown);
            // 
            // jobColumnHeader
            // 
            this.jobColumnHeader.Text = "Задание";
            this.jobColumnHeader.Width = 500;
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // errorTabPage
            // 
            this.errorTabPage.Controls.Add(this.showDetailsButton);
            this.errorTabPage.Controls.Add(this.errorListBox);
            this.errorTabPage.Location = new System.Drawing.Point(4, 22);
            this.errorTabPage.Name = "errorTabPage";
            this.errorTabPage.Size = new System.Drawing.Size(577, 216);
            this.errorTabPage.TabIndex = 1;
            this.errorTabPage.Text = "Ошибки";
            // 
            // showDetailsButton
            // 
            this.showDetailsButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.showDetailsButton.AutoSize = true;
            this.showDetailsButton.Enabled = false;
            this.showDetailsButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.showDetailsButton.Location = new System.Drawing.Point(8, 186);
            this.showDetailsButton.Name = "showDetailsButton";
            this.showDetailsButton.Size = new System.Drawing.Size(200, 23);
            this.showDetailsButton.TabIndex = 1;
            this.showDetailsButton.Text = "Подробная информация об ошибке";
            this.showDetailsButton.Click += new System.EventHandler(this.buttonShowDetails_Click);
            // 
            // errorListBox
            // 
            this.errorListBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.errorListBox.Location = new System.Drawing.Point(0, 0);
            this.errorListBox.Name = "errorListBox";
            this.errorListBox.Size = new System.Drawing.Size(574, 180);
            this.errorListBox.TabIndex = 0;
            this.errorListBox.SelectedIndexChanged += new System.EventHandler(this.errorListBox_SelectedIndexChanged);
            this.errorListBox.DoubleClick += new System.EventHandler(this.buttonShowDetails_Click);
            // 
            // mainPanel
            // 
            this.mainPanel.AutoSize = true;
            this.mainPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mainPanel.Controls.Add(this.tabControl);
            this.mainPanel.Controls.Add(this.progressLabel);
            this.mainPanel.Controls.Add(this.progressBar);
            this.mainPanel.Controls.Add(this.actionButton);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 90);
            this.mainPanel.Margin = new System.Windows.Forms.Padding(0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new System.Drawing.Size(609, 307);
            this.mainPanel.TabIndex = 1;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.mainPanel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.archiveAdNotificationUserControl, 0, 0);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(609, 397);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // archiveAdNotificationUserControl
            // 
            this.archiveAdNotificationUserControl.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.archiveAdNotificationUserControl.BorderRadius = 16;
            this.archiveAdNotificationUserControl.Location = new System.Drawing.Point(0, 0);
            this.archiveAdNotificationUserControl.Margin = new System.Windows.Forms.Padding(0);
            this.archiveAdNotificationUserControl.Name = "archiveAdNotificationUserControl";
            this.archiveAdNotificationUserControl.Padding = new System.Windows.Forms.Padding(8, 14, 20, 4);
            this.archiveAdNotificationUserControl.Size = new System.Drawing.Size(609, 90);
            this.archiveAdNotificationUserControl.TabIndex = 2;
            // 
            // JobBackgroundWorkerForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(609, 397);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(430, 310);
            this.Name = "JobBackgroundWorkerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Список задач";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.JobForm_Closing);
            this.VisibleChanged += new System.EventHandler(this.JobBackgroundWorkerForm_VisibleChanged);
            this.tabControl.ResumeLayout(false);
            this.jobTabPage.ResumeLayout(false);
            this.errorTabPage.ResumeLayout(false);
            this.errorTabPage.PerformLayout();
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Selects the requested tab first; any JobFormTab other than Job or Error leaves the
        /// current tab as it is. A hidden form is centred on mainForm when StartPosition is
        /// CenterParent and then shown as owned by it. A visible form is activated and pulled back
        /// onto the screen instead. The ad control's metrics check runs on every call.
        /// </summary>
        public void Show(JobFormTab jobFormTab)
        {
            // Refreshes the buttons before the form appears, so their state is current when it is
            // shown.
            UpdateActions();
            if (jobFormTab == JobFormTab.Job)
            {
                tabControl.SelectedTab = jobTabPage;
            }
            if (jobFormTab == JobFormTab.Error)
            {
                tabControl.SelectedTab = errorTabPage;
            }
            if (!Visible)
            {
                if (StartPosition == FormStartPosition.CenterParent)
                    this.CenterForm(mainForm);
                // The argument is a window, so this calls Form.Show(IWin32Window), not this
                // method.
                Show(mainForm);
            }
            else
            {
                Activate();
                this.EnsureVisibleOnScreen();
            }

            archiveAdNotificationUserControl.SubmitMetricsIfNeeded();
        }

        /// <summary>
        /// Updates the two buttons only; unlike UpdateUIElements, it leaves the progress label
        /// alone.
        /// </summary>
        public void UpdateActions()
        {
            UpdateAction();
            UpdateCancelAction();
        }

        #endregion

        #region Event Handlers

        void IEventSubscriber<JobChangedEvent>.OnEvent(JobChangedEvent anEvent)
        {
            // Jobs that are null or missing from the current snapshot are ignored; otherwise only
            // that job's row is redrawn.
            UpdateJobItem(anEvent.Job);
        }

        /// <summary>
        /// The list view calls this for each row it has to paint. When a job's text has more
        /// characters than any text seen so far, it is measured and the column is widened to 20
        /// pixels more than that width; for example, text measuring 300 pixels sets the width to
        /// 320. The width only grows, because maxTextLength is never reset.
        /// </summary>
        private void JobListViewOnRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs args)
        {
            var job = jobItems[args.ItemIndex];
            var text = job.Text();
            if (text.Length > maxTextLength)
            {
                maxTextLength = text.Length;
                using (var graphics = jobListView.CreateGraphics())
                {
                    var size = graphics.MeasureString(text, jobListView.Font);
                    jobColumnHeader.Width = 20 + Convert.ToInt32(size.Width);
                }
            }
            var item = new ListViewItem(string.Empty)
            {
                Tag = job,
                Text = text,
            };
            // The result is a position in imageList. Unexecuted and unknown states use -1, which
            // shows no icon.
            switch (job.State)
            {
                case JobState.Executing:
                    item.ImageIndex = ImageIndex.Executing;
                    break;

                // All three failure states share the error icon.
                case JobState.ExecutedFailed:
                case JobState.FailedUserCorrections:
                case JobState.FailedUserDecision:
                    item.ImageIndex = ImageIndex.ExecutedFail;
                    break;

                case JobState.ExecutedOK:
                    item.ImageIndex = ImageIndex.ExecutedOK;
                    break;

                case JobState.Unexecuted:
                    item.ImageIndex = ImageIndex.Unexecuted;
                    break;

                case JobState.Skipped:
                    item.ImageIndex = ImageIndex.NotActual;
                    break;

                default:
                    item.ImageIndex = ImageIndex.Unexecuted;
                    break;
            }

            args.Item = item;
        }
        #endregion

        #region Private Methods

        private void UpdateUIElements()
        {
            UpdateAction();
            UpdateCancelAction();
            SetProgressLabelVisibility();
        }

        private void UpdateAction()
        {
            var actionType = jobController.GetActionType();
            // Disabled only while the controller reports Cancel; every other action type leaves
            // the button clickable.
            actionButton.Enabled = !(actionType == JobFormActionType.Cancel);
            actionButton.Text = GetActionText(actionType);
        }

        /// <summary>
        /// The caption becomes plural when more than one row is selected. The button is enabled
        /// only if every selected job can be cancelled, and a null entry counts as one that cannot.
        /// </summary>
        private void UpdateCancelAction()
        {
            var selected = jobListView.SelectedIndices;
            cancelJobButton.Text = selected.Count > 1 ? "Отменить задачи" : "Отменить задачу";
            if (selected.Count == 0)
            {
                cancelJobButton.Enabled = false;
                return;
            }

            var existNotCancelable = selected.Cast<int>()
                .Select(index => jobItems[index])
                .Any(job => job == null || !job.CanCancel());

            cancelJobButton.Enabled = !existNotCancelable;
        }

        /// <summary>
        /// Any action type not listed throws, so a new JobFormActionType value needs a caption
        /// here.
        /// </summary>
        private static string GetActionText(JobFormActionType actionType)
        {
            switch (actionType)
            {
                case JobFormActionType.Close:
                    return "Закрыть";
                case JobFormActionType.Retry:
                    return "Повторить";
                case JobFormActionType.Break:
                    return "Прервать";
                case JobFormActionType.Cancel:
                    return "Остановка...";
                default:
                    throw new Exception("Неизвестный actionType");
            }
        }

        /// <summary>
        /// Compares by reference, not Equals, so a different object that is equal to a listed job
        /// is not found; returns -1 when the job is absent.
        /// </summary>
        private int FindJobIndex([NotNull] IJob job)
        {
            return jobItems.FindIndex(jobCur => ReferenceEquals(jobCur, job));
        }

        /// <summary>
        /// Returns null when the job has no entry in the error list.
        /// </summary>
        [CanBeNull]
        private FailedJobHolder FindErrorHolder([NotNull] IJob job)
        {
            FailedJobHolder failedJobHolder;
            errorItems.TryGetValue(job, out failedJobHolder);
            return failedJobHolder;
        }

        #endregion

        /// <summary>
        /// Character length of the longest job text measured so far; only a longer text triggers
        /// another measurement.
        /// </summary>
        private int maxTextLength;

        /// <summary>
        /// The order of these images must match the ImageIndex constants: position 0 is Executing,
        /// 1 is Successful, 2 is Error and 3 is Skipped.
        /// </summary>
        private void InitializeImageList()
        {
            imageList.Images.Clear();
            imageList.Images.Add(TaskImageAccessor.Executing);
            imageList.Images.Add(TaskImageAccessor.Successful);
            imageList.Images.Add(TaskImageAccessor.Error);
            imageList.Images.Add(TaskImageAccessor.Skipped);
        }

        private void ConfigureListViewToolTip()
        {
            // A row's tooltip is its job's Hint, read from the item's Tag; a row without a Tag
            // gets an empty string.
            var toolTipHelper = new ListViewToolTipHelper(
                jobListView, components, (item, column) =>
                {
                    var toolTip = string.Empty;
                    if (item.Tag != null)
                        toolTip = ((IJob) item.Tag).Hint;
                    return toolTip;
                });
        }

        #region ImageIndex class

        /// <summary>
        /// Positions in imageList as filled by InitializeImageList; -1 means no image.
        /// </summary>
        private static class ImageIndex
        {
            public const int Unexecuted = -1;
            public const int Executing = 0;
            public const int ExecutedOK = 1;
            public const int ExecutedFail = 2;
            public const int NotActual = 3;
        }
        #endregion

        /// <summary>
        /// Cancelling the close keeps the form and both lists alive. The form is only hidden, and
        /// Show brings it back.
        /// </summary>
        private void JobForm_Closing(object sender, FormClosingEventArgs e)
        {
            Visible = false;
            e.Cancel = true;
        }

        /// <summary>
        /// When the form is hidden, the detector decides from the current action type and the job
        /// snapshot whether the questionnaire should be offered.
        /// </summary>
        private void JobBackgroundWorkerForm_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
            {
                if (questionnaireFormDisplayDetector.NeedToShow(jobController.GetActionType(), jobItems))
                {
                    questionnaireFormSingleton.Instance.TryToShow(mainForm, MetricsConstant.Event.Label.ProposeRecommendationToAnswerAtJobWindowClose);
                }
                else
                {
                    // создание окна QuestionnaireForm отбирает фокус у MainForm, возвращаем его обратно
                    mainForm.Focus();
                }
            }
        }

        private void errorListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Details can only be opened while an error row is selected.
            showDetailsButton.Enabled = errorListBox.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Errors of jobs missing from the new list are removed first, which needs the old
        /// snapshot; Except uses the jobs' default equality. The new list is then copied, so later
        /// changes to the caller's list don't reach the rows, and the virtual size is reset to
        /// match.
        /// </summary>
        public void OnJobsChanged([NotNull] IList<IJob> jobs)
        {
            var removedJobs = jobItems.Except(jobs).ToList();
            RemoveJobErrorItems(removedJobs);
            jobItems = new List<IJob>(jobs);
            jobListView.VirtualListSize = jobItems.Count;
            UpdateUIElements();
        }

        /// <summary>
        /// Refreshes the buttons, moves the progress bar and redraws the active job's row; a null
        /// active job is skipped by UpdateJobItem.
        /// </summary>
        public void OnProgressChanged(ProgressChangedEventArgs eventArgs)
        {
            UpdateAction();
            UpdateCancelAction();
            UpdateProgressBar(eventArgs.ActiveJobIndex, eventArgs.TotalJobsCount);
            UpdateJobItem(eventArgs.ActiveJob);
        }

        /// <summary>
        /// A job that completes drops any earlier error entry from both errorListBox and
        /// errorItems; a job with no entry is left as it was.
        /// </summary>
        public void OnJobCompleted([NotNull] IJob job)
        {
            UpdateJobItem(job);
            var failedJobHolder = FindErrorHolder(job);
            if (failedJobHolder != null)
            {
                errorListBox.Remove(failedJobHolder);
            }
            errorItems.Remove(job);
        }

        /// <summary>
        /// An existing holder is reused, so repeated failures of the same job keep one error row;
        /// its decision is replaced with the latest one.
        /// </summary>
        public void OnJobFailedAndUserMadeDecision([NotNull] IJobErrorWithDecision jobErrorWithDecision)
        {
            UpdateJobItem(jobErrorWithDecision.Job);
            var failedJobHolder = FindErrorHolder(jobErrorWithDecision.Job);
            if (failedJobHolder == null)
            {
                failedJobHolder = new FailedJobHolder();
                errorListBox.Add(failedJobHolder);
                errorItems.Add(jobErrorWithDecision.Job, failedJobHolder);
            }
            failedJobHolder.JobErrorWithDecision = jobErrorWithDecision;
        }

        /// <summary>
        /// After automatic work the jobs tab is selected and the form is hidden. After manual work
        /// the form stays visible only when errors exist, with the errors tab selected; a manual
        /// run with no errors hides it.
        /// </summary>
        public void OnWorkCompleted(bool workWasAutomatic)
        {
            progressBar.Value = 0;
            progressLabel.Visible = false;
            var hasErrors = errorItems.Count > 0;
            if (workWasAutomatic)
            {
                tabControl.SelectedTab = jobTabPage;
            }
            else if (hasErrors)
            {
                tabControl.SelectedTab = errorTabPage;
            }
            Visible = hasErrors && !workWasAutomatic;
            UpdateAction();
        }

        /// <summary>
        /// Removals are batched between BeginUpdate and EndUpdate, and the finally block runs
        /// EndUpdate even if a removal throws. An empty list returns before any update starts.
        /// </summary>
        private void RemoveJobErrorItems(IList<IJob> jobs)
        {
            if (jobs.IsEmpty())
            {
                return;
            }

            errorListBox.BeginUpdate();

            try
            {
                foreach (var job in jobs)
                {
                    FailedJobHolder failedJobHolder;
                    if (errorItems.TryGetValue(job, out failedJobHolder))
                    {
                        errorItems.Remove(job);
                        errorListBox.Remove(failedJobHolder);
                    }
                }
            }
            finally
            {
                errorListBox.EndUpdate();
            }
        }

        /// <summary>
        /// Does nothing for null or for a job that is not in the current snapshot.
        /// </summary>
        private void UpdateJobItem([CanBeNull] IJob activeJob)
        {
            if (activeJob == null)
            {
                return;
            }

            var jobIndex = FindJobIndex(activeJob);
            if (jobIndex == -1)
            {
                return;
            }

            UpdateJobItem(jobIndex);
        }

        /// <summary>
        /// Does nothing while the list view is hidden. Otherwise it scrolls the row into view and
        /// makes the virtual list fetch that row again.
        /// </summary>
        private void UpdateJobItem(int index)
        {
            if (!jobListView.Visible) 
                return;
            jobListView.EnsureVisible(index);
            jobListView.RedrawItems(index, index, false);
        }

        /// <summary>
        /// Maximum is the count minus one, and the index is clamped to 0 through maximum. Example:
        /// index 4 of 10 gives maximum 9, value 4 and the label "task 5 of 10". With 0 jobs, both
        /// maximum and value are 0.
        /// </summary>
        private void UpdateProgressBar(int jobIndex, int jobCount)
        {
            var maximum = jobCount > 0 ? jobCount - 1 : 0;

            progressBar.Minimum = 0;
            progressBar.Maximum = maximum;
            progressBar.Value = Math.Min(maximum, Math.Max(0, jobIndex));
            progressLabel.Text = $"Выполняется задача {jobIndex + 1} из {jobCount}";

            SetProgressLabelVisibility();
        }

        private void SetProgressLabelVisibility()
        {
            // The bar resets to 0 when the controller is idle. The label shows only while the
            // controller is busy and unfinished jobs remain.
            var busy = jobController.IsBusy();
            if (!busy)
            {
                progressBar.Value = 0;
            }
            progressLabel.Visible = jobController.HaveNotFinishedJobs & busy;
        }

        /// <summary>
        /// Acts on the controller's current action type, not on the button's caption. Cancel does
        /// nothing, and UpdateAction keeps the button disabled in that state. The caption is
        /// refreshed afterwards, because starting or stopping work can change the action type.
        /// </summary>
        private void actionButton_Click(object sender, EventArgs e)
        {
            switch (jobController.GetActionType())
            {
                case JobFormActionType.Close:
                    Visible = false;
                    break;
                case JobFormActionType.Retry:
                    jobController.StartWork();
                    break;
                case JobFormActionType.Break:
                    jobController.CancelWork();
                    break;
                case JobFormActionType.Cancel:
                    break;
            }
            UpdateAction();
        }

        private void jobListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateCancelAction();
        }

        /// <summary>
        /// In virtual mode, selecting a range raises this event instead of one SelectedIndexChanged
        /// per row, so the cancel button is checked here as well.
        /// </summary>
        private void jobListView_VirtualItemsSelectionRangeChanged(object sender, ListViewVirtualItemsSelectionRangeChangedEventArgs e)
        {
            UpdateCancelAction();
        }

        private void cancelJobButton_Click(object sender, EventArgs e)
        {
            // The selected jobs are collected before the controller is called, and the selection
            // is cleared afterwards.
            var selectedIndices = jobListView.SelectedIndices;
            var jobs = new List<IJob>();
            foreach (int index in selectedIndices)
            {
                jobs.Add(jobItems[index]);
            }
            jobController.CancelJobs(jobs);
            jobListView.SelectedIndices.Clear();
        }

        /// <summary>
        /// В JobBackgroundWorkerForm CTRL+A не нажималось, хотя в других компонентах работало 
        /// </summary>
        private void jobListView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
            {
                // Adds every row index in turn, so all jobs in the snapshot become selected.
                for (int i = 0; i < jobItems.Count; i++)
                {
                    jobListView.SelectedIndices.Add(i);
                }
            }
        }

        /// <summary>
        /// Shared by the details button and a double click on an error row; with no selection it
        /// does nothing.
        /// </summary>
        private void buttonShowDetails_Click(object sender, EventArgs e)
        {
            if (errorListBox.SelectedItem == null)
            {
                return;
            }
            var jobHolder = (FailedJobHolder)errorListBox.SelectedItem;
            // The as-cast gives null for any other job type, and then no metrics event is sent.
            var errorItemRequestKELiteDocflowJob = jobHolder.JobErrorWithDecision.Job as RequestKELiteDocflowJobBase;
            if (errorItemRequestKELiteDocflowJob != null)
            {
                requestDocflowsMetricsSender.TrySubmitShowDetailedErrorEvent(errorItemRequestKELiteDocflowJob);
            }

            var errorMessage = jobHolder.GetRtfMessage();

            var helpLink = jobHolder.JobErrorWithDecision.Exception.GetHelpLink();
            // The dialog is modal over this form and is disposed once it closes.
            using (var errorInfoForm = new ErrorInfoFormUserFriendly(errorMessage, helpLink, browser))
            {
                errorInfoForm.ShowDialog(this);
            }
        }

        /// <summary>
        /// Задача, выполнившаяся с ошибкой
        /// </summary>
        private class FailedJobHolder : ICommandHolder, IToolTipProvider
        {
            /// <summary>
            /// Throws FieldIsNullException when no decision has been set, so StatusText and
            /// GetRtfMessage can only work once JobErrorWithDecision is assigned.
            /// </summary>
            [NotNull]
            private IJobErrorPresentation GetJobErrorPresentation()
            {
                if (JobErrorWithDecision == null)
                {
                    throw new FieldIsNullException(nameof(JobErrorWithDecision));
                }
                return JobErrorWithDecision.JobErrorPresentation;
            }

            public string GetToolTipText()
            {
                return JobErrorWithDecision.GetToolTipText();
            }

            public string Title => string.Empty;

            /// <summary>
            /// Quotes the failed job's own text.
            /// </summary>
            public string Description => "Задание «" + JobErrorWithDecision.Job.Text() + "».";

            /// <summary>
            /// The status text is the title message of the error presentation.
            /// </summary>
            public string StatusText => GetJobErrorPresentation().TitleMessage;

            public event Action<ICommandHolder> OnChanged;

            public Image Image => TaskImageAccessor.Error;

            public string GetRtfMessage()
            {
                // The detailed RTF text combines the failed job with the text of the user's
                // decision.
                return GetJobErrorPresentation().GetRtfDetailedMessage(JobErrorWithDecision.Job, JobErrorWithDecision.GetDecisionText());
            }

            /// <summary>
            /// Set by OnJobFailedAndUserMadeDecision when the holder is created, and again on each
            /// later failure of the same job.
            /// </summary>
            public IJobErrorWithDecision JobErrorWithDecision { get; set; }
        }
    }
}
