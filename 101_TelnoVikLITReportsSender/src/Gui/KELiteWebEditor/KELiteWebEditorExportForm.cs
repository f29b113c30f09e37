/*
 * Shows a modal dialog describing one document circulation and exports it to a web editor when
 * accept fires. The constructor stores its dependencies and builds the UI, choosing texts, icon
 * and whether accept is enabled by the circulation's runtime type. Accept runs a long command, and
 * OnResultReceived routes its outcome. On success the form opens the editor URI in the browser,
 * saves a task linking the event, the circulation and the editor document, then closes. Each click
 * and each outcome is reported to the metrics sender under the same eventId, and xButtonWasClicked
 * tells a close made by code from one made by the user.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using log4net;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;
using TelnoVik.LIT.KELite.Core.KELiteWebEditorTasks.DB;
using TelnoVik.LIT.KELite.Core.Service;
using TelnoVik.LIT.KELite.Core.Service.KELiteWebEditor;
using TelnoVik.LIT.KELite.Core.Service.KELiteWebEditor.Metrics;
using TelnoVik.LIT.KELite.Core.Service.Manager.Common;
using TelnoVik.LIT.KELite.Core.Service.Metrics;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.ReportsSender.Configurator;
using TelnoVik.LIT.ReportsSender.Images.dcTypes;
using TelnoVik.LIT.ReportsSender.Tools;

namespace TelnoVik.LIT.ReportsSender.Gui.KELiteWebEditor
{
    public class KELiteWebEditorExportForm : WithCommandForm<KELiteWebEditorExportCommandResult>
    {
        /// <summary>
        /// Every reference dependency is null-checked and throws ArgumentNullException; eventId is
        /// a value type and is taken as given, including Guid.Empty.
        /// </summary>
        public KELiteWebEditorExportForm(
            [NotNull] IDC dc,
            [NotNull] IKELiteWebEditorExportFormMainDocumentInformationProvider mainDocumentInformationProvider,
            [NotNull] IKELiteWebEditorExportFormOrganizationInformationProvider organizationInformationProvider,
            [NotNull] IKELiteWebEditorService keLiteWebEditorService,
            [NotNull] IBrowser browser,
            [NotNull] IDBQueryExecutor dbQueryExecutor,
            [NotNull] IKELiteWebEditorFormMetricsSender metricsSender,
            Guid eventId)
        {
            this.dc = dc ?? throw new ArgumentNullException(nameof(dc));
            this.keLiteWebEditorService = keLiteWebEditorService ?? throw new ArgumentNullException(nameof(keLiteWebEditorService));
            this.mainDocumentInformationProvider = mainDocumentInformationProvider ?? throw new ArgumentNullException(nameof(mainDocumentInformationProvider));
            this.organizationInformationProvider = organizationInformationProvider ?? throw new ArgumentNullException(nameof(organizationInformationProvider));
            this.browser = browser ?? throw new ArgumentNullException(nameof(browser));
            this.dbQueryExecutor = dbQueryExecutor ?? throw new ArgumentNullException(nameof(dbQueryExecutor));
            this.metricsSender = metricsSender ?? throw new ArgumentNullException(nameof(metricsSender));
            this.eventId = eventId;

            // Must run after the fields are assigned, because the InitializeFrom branches read the
            // two information providers and dc.
            Initialize();
        }

        private void Initialize()
        {
            InitializeComponent();

            // Cases are tried in order, so a circulation matching both interfaces takes the Fns534
            // branch.
            switch (dc)
            {
                case IFns534ReportDC fns534ReportDC:
                    InitializeFrom(fns534ReportDC);
                    break;
                case IStatReportDC statReportDC:
                    InitializeFrom(statReportDC);
                    break;
                default:
                    InitializeFromUnknown();
                    break;
            }
        }

        private void InitializeFrom([NotNull] IFns534ReportDC fnsReportDC)
        {
            formNameLabel.Text = ((IFnsReportDC)fnsReportDC).GetReport().FormName;
            reportInformationLabel.Text = mainDocumentInformationProvider.GetFnsMainDocumentInformation(fnsReportDC);
            organizationInformationLabel.Text = organizationInformationProvider.GetFnsOrganizationInformation(fnsReportDC);
            // Each branch hides the requisites checkbox and the attachments notice, so this code
            // never makes them visible.
            replaceRequisitesCheckBox.Visible = false;
            attachmentsNoticeLabel.Visible = false;
            dcTypePictureBox.Image = DCTypeImageAccessor.FnsIcon;

            acceptButton.Enabled = true;
        }

        private void InitializeFrom([NotNull] IStatReportDC statReportDC)
        {
            formNameLabel.Text = statReportDC.GetReport().FormName;
            reportInformationLabel.Text = mainDocumentInformationProvider.GetStatMainDocumentInformation(statReportDC);
            organizationInformationLabel.Text = organizationInformationProvider.GetStatOrganizationInformation(statReportDC);
            replaceRequisitesCheckBox.Visible = false;
            attachmentsNoticeLabel.Visible = false;
            dcTypePictureBox.Image = DCTypeImageAccessor.StatIcon;

            acceptButton.Enabled = true;
        }

        private void InitializeFromUnknown()
        {
            formNameLabel.Text = "Неизвестный документооборот";
            reportInformationLabel.Text = "Информация об отчете отсутствует";
            organizationInformationLabel.Text = "Информация об организации отсутствует";
            replaceRequisitesCheckBox.Visible = false;
            attachmentsNoticeLabel.Visible = false;
            dcTypePictureBox.Image = DCTypeImageAccessor.UnknownIcon;

            // Unknown circulations get placeholder texts and a disabled accept button, so only the
            // two known kinds reach the export command.
            acceptButton.Enabled = false;
        }

        private void acceptButton_Click(object sender, EventArgs e)
        {
            // The click metric is sent before the command starts, including when the click comes
            // from the Shown handler.
            metricsSender.SubmitClickOnTheButtonEvent(eventId, dc, MetricsConstant.Event.Label.StartEditingReportButton);
            // The command runs through RunLongCommand, and its status, result and exception come
            // back to OnResultReceived; the string is the caption given for failures.
            this.RunLongCommand(
                new KELiteWebEditorExportCommand(keLiteWebEditorService, dc),
                OnResultReceived,
                "Ошибка загрузки отчета в редактор");
        }

        /// <summary>
        /// Empty status is deliberately ignored: no metric is sent and the form stays open.
        /// </summary>
        private void OnResultReceived(bool done, ResultStatus status, KELiteWebEditorExportCommandResult result, Exception exception)
        {
            switch (status)
            {
                case ResultStatus.OK:
                    HandleOKStatus(result);
                    break;
                case ResultStatus.Error:
                    HandleErrorStatus(exception);
                    break;
                case ResultStatus.Cancelled:
                    HandleCancelledStatus();
                    break;
                case ResultStatus.Empty:
                    break;
                default:
                    HandleUnknownStatus();
                    break;
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            metricsSender.SubmitClickOnTheButtonEvent(eventId, dc, MetricsConstant.Event.Label.CancelEditingReportButton);
            CloseWithoutXButton();
        }

        private void HandleOKStatus([NotNull] KELiteWebEditorExportCommandResult result)
        {
            // A null DocumentInEditor means the export failed without an exception; the form then
            // stays open so the user can retry or cancel.
            if (result.DocumentInEditor != null)
            {
                browser.TryOpen(result.DocumentInEditor.EditorUri);
                metricsSender.SubmitOpenWebEditorEvent(eventId, dc, result.DocumentInEditor.Id);
                // The task is keyed by eventId, the circulation Id and the editor document Id, and
                // is written in its own transaction before the form closes.
                dbQueryExecutor.ExecuteInTransaction<IKELiteWebEditorTaskManager>(x => x.SaveOrUpdate(new KELiteWebEditorTask(eventId, dc.Id, result.DocumentInEditor.Id)));
                CloseWithoutXButton();
            }
            else
            {
                const string errorTitle = "Ошибка";
                // The exception is built only to carry ErrorMessage to the metrics sender, and the
                // message box falls back to the title text when ErrorMessage is null.
                metricsSender.SubmitOpenWebEditorEvent(eventId, dc, OpenEditorOperationStatus.Error, new Exception(result.ErrorMessage));
                MessageBox.Show(this, result.ErrorMessage ?? errorTitle, errorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void HandleErrorStatus(Exception exception)
        {
            // Errors are only logged and reported; nothing is shown to the user here and the form
            // stays open.
            log.Error(string.Format("Error while trying to open web editor with eventID = '{0}'", eventId), exception);
            metricsSender.SubmitOpenWebEditorEvent(eventId, dc, OpenEditorOperationStatus.Error, exception);
        }

        private void HandleCancelledStatus()
        {
            metricsSender.SubmitOpenWebEditorEvent(eventId, dc, OpenEditorOperationStatus.UserRefused, null);
        }

        private void HandleUnknownStatus()
        {
            metricsSender.SubmitOpenWebEditorEvent(eventId, dc, OpenEditorOperationStatus.Unknown, null);
        }

        private void CloseWithoutXButton()
        {
            // Clearing the flag before Close keeps FormClosing from reporting this as a click on
            // the window's close button.
            xButtonWasClicked = false;
            Close();
        }

        private void KELiteWebEditorExportForm_Shown(object sender, EventArgs e)
        {
            // Processing Windows messages to let paint the form before click event.
            Application.DoEvents();
            // Starts the export automatically as soon as the dialog appears, so the user normally
            // does not click accept.
            acceptButton.PerformClick();
        }

        private void KELiteWebEditorExportForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only user-initiated closes that did not go through CloseWithoutXButton send the
            // close-button metric; closes from code send nothing.
            if (e.CloseReason == CloseReason.UserClosing && xButtonWasClicked)
                metricsSender.SubmitClickOnTheButtonEvent(eventId, dc, MetricsConstant.Event.Label.CloseEditingReportFormButton);
        }

        protected override void Dispose(bool disposing)
        {
            // The components container owns the tooltip, so disposing it releases that tooltip
            // along with the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The layout is a two-column table: a 60-pixel icon column and a 500-pixel text column,
        /// seven rows, the edit notice spanning both columns in row 0, the icon spanning rows 1 to
        /// 5, and the button panel in row 6.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            buttonsPanel = new Panel();
            cancelButton = new GradientButton();
            acceptButton = new GradientButton();
            informationPanel = new TableLayoutPanel();
            formNameLabel = new Label();
            reportInformationLabel = new Label();
            organizationInformationLabel = new Label();
            replaceRequisitesCheckBox = new CheckBox();
            editNoticeLabel = new Label();
            attachmentsNoticeLabel = new Label();
            dcTypePictureBox = new PictureBox();
            toolTip = new ToolTip(components);
            buttonsPanel.SuspendLayout();
            informationPanel.SuspendLayout();
            ((ISupportInitialize)dcTypePictureBox).BeginInit();
            SuspendLayout();
            buttonsPanel.BackColor = SystemColors.Control;
            informationPanel.SetColumnSpan(buttonsPanel, 2);
            buttonsPanel.Controls.Add(cancelButton);
            buttonsPanel.Controls.Add(acceptButton);
            buttonsPanel.Location = new System.Drawing.Point(0, 176);
            buttonsPanel.Margin = new Padding(0, 15, 0, 0);
            buttonsPanel.Name = "buttonsPanel";
            buttonsPanel.Size = new System.Drawing.Size(560, 50);
            buttonsPanel.TabIndex = 0;
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.GradientBottom = System.Drawing.Color.FromArgb(209, 209, 209);
            cancelButton.GradientTop = System.Drawing.Color.FromArgb(254, 254, 254);
            cancelButton.Location = new System.Drawing.Point(477, 12);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(71, 26);
            cancelButton.TabIndex = 1;
            cancelButton.Text = "Отменить";
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += cancelButton_Click;
            acceptButton.Anchor = AnchorStyles.Right;
            acceptButton.ForeColor = SystemColors.HighlightText;
            acceptButton.Location = new System.Drawing.Point(366, 12);
            acceptButton.Name = "acceptButton";
            acceptButton.Size = new System.Drawing.Size(105, 26);
            acceptButton.TabIndex = 0;
            acceptButton.Text = "Редактировать";
            acceptButton.UseVisualStyleBackColor = true;
            acceptButton.Click += acceptButton_Click;
            informationPanel.AutoSize = true;
            informationPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            informationPanel.BackColor = SystemColors.Window;
            informationPanel.ColumnCount = 2;
            informationPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 60F));
            informationPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 500F));
            informationPanel.Controls.Add(formNameLabel, 1, 1);
            informationPanel.Controls.Add(reportInformationLabel, 1, 2);
            informationPanel.Controls.Add(organizationInformationLabel, 1, 3);
            informationPanel.Controls.Add(replaceRequisitesCheckBox, 1, 4);
            informationPanel.Controls.Add(editNoticeLabel, 0, 0);
            informationPanel.Controls.Add(attachmentsNoticeLabel, 1, 5);
            informationPanel.Controls.Add(dcTypePictureBox, 0, 1);
            informationPanel.Controls.Add(buttonsPanel, 0, 6);
            informationPanel.Dock = DockStyle.Fill;
            informationPanel.Location = new System.Drawing.Point(0, 0);
            informationPanel.Name = "informationPanel";
            informationPanel.Padding = new Padding(0, 10, 0, 0);
            informationPanel.RowCount = 7;
            informationPanel.RowStyles.Add(new RowStyle());
            informationPanel.RowStyles.Add(new RowStyle());
            informationPanel.RowStyles.Add(new RowStyle());
            informationPanel.RowStyles.Add(new RowStyle());
            informationPanel.RowStyles.Add(new RowStyle());
            informationPanel.RowStyles.Add(new RowStyle());
            informationPanel.RowStyles.Add(new RowStyle());
            informationPanel.Size = new System.Drawing.Size(560, 255);
            informationPanel.TabIndex = 1;
            formNameLabel.AutoSize = true;
            formNameLabel.Dock = DockStyle.Left;
            formNameLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, FontStyle.Bold, GraphicsUnit.Point, (byte)204);
            formNameLabel.Location = new System.Drawing.Point(63, 44);
            formNameLabel.Name = "formNameLabel";
            formNameLabel.Size = new System.Drawing.Size(107, 16);
            formNameLabel.TabIndex = 0;
            formNameLabel.Text = "formNameLabel";
            formNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            reportInformationLabel.AutoSize = true;
            reportInformationLabel.Location = new System.Drawing.Point(63, 60);
            reportInformationLabel.Name = "reportInformationLabel";
            reportInformationLabel.Size = new System.Drawing.Size(112, 13);
            reportInformationLabel.TabIndex = 1;
            reportInformationLabel.Text = "reportInformationLabel";
            reportInformationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            organizationInformationLabel.AutoSize = true;
            organizationInformationLabel.Location = new System.Drawing.Point(63, 73);
            organizationInformationLabel.Name = "organizationInformationLabel";
            organizationInformationLabel.Size = new System.Drawing.Size(142, 13);
            organizationInformationLabel.TabIndex = 2;
            organizationInformationLabel.Text = "organizationInformationLabel";
            organizationInformationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            replaceRequisitesCheckBox.AutoSize = true;
            replaceRequisitesCheckBox.Location = new System.Drawing.Point(66, 89);
            replaceRequisitesCheckBox.Margin = new Padding(6, 3, 3, 3);
            replaceRequisitesCheckBox.Name = "replaceRequisitesCheckBox";
            replaceRequisitesCheckBox.Size = new System.Drawing.Size(294, 17);
            replaceRequisitesCheckBox.TabIndex = 3;
            replaceRequisitesCheckBox.Text = "Заменить реквизиты в Экстерне данными из отчета";
            toolTip.SetToolTip(replaceRequisitesCheckBox, "Реквизиты из отчета скопируются в реквизиты плательщика в Экстерне");
            replaceRequisitesCheckBox.UseVisualStyleBackColor = true;
            editNoticeLabel.AutoSize = true;
            editNoticeLabel.BackColor = System.Drawing.Color.Transparent;
            informationPanel.SetColumnSpan(editNoticeLabel, 2);
            editNoticeLabel.Dock = DockStyle.Fill;
            editNoticeLabel.Location = new System.Drawing.Point(0, 10);
            editNoticeLabel.Margin = new Padding(0);
            editNoticeLabel.Name = "editNoticeLabel";
            editNoticeLabel.Padding = new Padding(17, 16, 17, 5);
            editNoticeLabel.Size = new System.Drawing.Size(560, 34);
            editNoticeLabel.TabIndex = 4;
            editNoticeLabel.Text = "Отредактируйте и отправьте отчет через Экстерн.";
            editNoticeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            editNoticeLabel.Visible = false;
            attachmentsNoticeLabel.AutoSize = true;
            attachmentsNoticeLabel.BackColor = System.Drawing.Color.LemonChiffon;
            attachmentsNoticeLabel.Dock = DockStyle.Fill;
            attachmentsNoticeLabel.Location = new System.Drawing.Point(66, 112);
            attachmentsNoticeLabel.Margin = new Padding(6, 3, 15, 3);
            attachmentsNoticeLabel.Name = "attachmentsNoticeLabel";
            attachmentsNoticeLabel.Padding = new Padding(10);
            attachmentsNoticeLabel.Size = new System.Drawing.Size(479, 46);
            attachmentsNoticeLabel.TabIndex = 5;
            attachmentsNoticeLabel.Text = "Файлы приложений к отчету не загрузятся. Добавьте их еще раз на странице редактирования в Экстерне. Извините за неудобства.";
            attachmentsNoticeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            attachmentsNoticeLabel.Visible = false;
            dcTypePictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            dcTypePictureBox.Location = new System.Drawing.Point(20, 50);
            dcTypePictureBox.Margin = new Padding(5, 6, 5, 0);
            dcTypePictureBox.Name = "dcTypePictureBox";
            informationPanel.SetRowSpan(dcTypePictureBox, 5);
            dcTypePictureBox.Size = new System.Drawing.Size(35, 35);
            dcTypePictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            dcTypePictureBox.TabIndex = 6;
            dcTypePictureBox.TabStop = false;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ClientSize = new System.Drawing.Size(560, 255);
            Controls.Add(informationPanel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "KELiteWebEditorExportForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Редактирование отчета";
            FormClosing += KELiteWebEditorExportForm_FormClosing;
            Shown += KELiteWebEditorExportForm_Shown;
            buttonsPanel.ResumeLayout(false);
            informationPanel.ResumeLayout(false);
            informationPanel.PerformLayout();
            ((ISupportInitialize)dcTypePictureBox).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private static readonly ILog log = LogManager.GetLogger("");

        private readonly IDC dc;
        private readonly IKELiteWebEditorService keLiteWebEditorService;
        private readonly IKELiteWebEditorExportFormMainDocumentInformationProvider mainDocumentInformationProvider;
        private readonly IKELiteWebEditorExportFormOrganizationInformationProvider organizationInformationProvider;
        private readonly IBrowser browser;
        private readonly IDBQueryExecutor dbQueryExecutor;
        private readonly IKELiteWebEditorFormMetricsSender metricsSender;
        private readonly Guid eventId;

        /// <summary>
        /// Starts true so that any close is taken as the user's own until CloseWithoutXButton
        /// clears it.
        /// </summary>
        private bool xButtonWasClicked = true;

        /// <summary>
        /// Filled by InitializeComponent and released in Dispose; the tooltip is the only component
        /// added to it here.
        /// </summary>
        private IContainer components;
        private Panel buttonsPanel;
        private TableLayoutPanel informationPanel;
        private Label formNameLabel;
        private Label reportInformationLabel;
        private Label organizationInformationLabel;
        private CheckBox replaceRequisitesCheckBox;
        private Label editNoticeLabel;
        private Label attachmentsNoticeLabel;
        private GradientButton acceptButton;
        private GradientButton cancelButton;
        private PictureBox dcTypePictureBox;
        private ToolTip toolTip;
    }
}
