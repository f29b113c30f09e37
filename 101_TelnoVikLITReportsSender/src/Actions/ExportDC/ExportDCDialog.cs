/*
 * Shows a Windows Forms dialog where the user picks a target folder, a grouping option and which
 * document user types (and, when present, signatures) to export for a set of IDC items, then
 * exports each item in the background. Construction loads stored settings for the item type, adds
 * one checkbox per exportable user type found, and validates the form. The export button rebuilds
 * the settings from the controls, saves them, creates one ExportDCCommand per item, swaps the
 * config panel for the progress panel and runs the worker. The worker reports back through the
 * IWorkerProcessor callbacks, which step the progress bar and show the finished state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.KELite.Tools.Worker;
using TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders;
using File = TelnoVik.LIT.Core.File;

namespace TelnoVik.LIT.ReportsSender.Actions.ExportDC
{
    public class ExportDCDialog : Form, IWorkerProcessor<ICommand>
    {
        /// <summary>
        /// dcType must be set before Init, because Init loads settings by it; InitializeComponent
        /// must run before Init, which fills its controls; SetSize runs last so the measured size
        /// includes the added checkboxes.
        /// </summary>
        public ExportDCDialog(IDCDocumentsOrderFactory documentsOrderFactory, [NotNull] IDC[] dcs)
        {
            if (dcs == null) throw new ArgumentNullException("dcs");

            this.documentsOrderFactory = documentsOrderFactory;
            // Only the first element decides which stored settings are loaded and saved; an empty
            // array falls back to DCType.Unknown.
            dcType = dcs.Length == 0 ? DCType.Unknown : dcs[0].DCType;
            exportSettingsUpdater = new ExportDCSettingsUpdater();
            InitializeComponent();
            this.dcs = dcs;
            Init(dcs);
            SetSize();
        }

        public void Before(ICommand work)
        {
        }

        public void After(ICommand work, object result)
        {
            // Called once per finished command; with Step 1 and Maximum set to the command count,
            // the bar counts completed commands.
            progressBar.PerformStep();
        }

        public void Failed(ICommand work, Exception exception)
        {
        }

        public void Completed(CompletedState state)
        {
            // The progress bar reaches its maximum only when every command finished successfully.
            doneLabel.Visible = progressBar.Value == progressBar.Maximum;
            openFolderButton.Visible = true;
            // The cancel button now reads "Done" but still runs cancelExportButton_Click, which
            // closes the dialog.
            cancelExportButton.Text = "Готово";
        }

        public IExportDCSettings ExportSettings
        {
            get { return exportSettings; }
        }

        private void SetSize()
        {
            // Unbounded constraints give the panel's natural size; the form padding is then added,
            // e.g. 518x302 plus 6 on each side gives 530x314.
            var proposedSize = configTableLayoutPanel.GetPreferredSize(new Size(Int32.MaxValue, Int32.MaxValue));
            var width = proposedSize.Width + Padding.Left + Padding.Right;
            var height = proposedSize.Height + Padding.Top + Padding.Bottom;
            ClientSize = new Size(width, height);
        }

        private void Init(ICollection<IDC> dcs)
        {
            exportSettings = exportDCSettingsStore.Load(dcType);
            // Settings are loaded first because the user-type loop below reads and extends their
            // ExportContent map.
            exportSettingsUpdater.UpdateAttachmentsDocumentType(exportSettings);
            // One order per item, duplicate orders dropped, flattened to match groups; each group
            // then collects the user types of exportable downloaded documents across all items,
            // and the final Distinct leaves one checkbox per type.
            var documentsUserTypes = dcs.Select(documentsOrderFactory.Create).Distinct().SelectMany(order => order.GetDocuments()).ToList().SelectMany(matchGroup => FindDocumentsUserTypes(dcs, matchGroup)).Distinct().ToArray();

            exportDirectoryTextBox.Text = exportSettings.BaseDirectory.FullPath;
            groupCheckBox.Checked = exportSettings.GroupByOrganizations;

            foreach(var userType in documentsUserTypes)
            {
                // A user type with no stored choice is added as checked, so it is saved on the
                // next export.
                if(!exportSettings.ExportContent.ContainsKey(userType))
                {
                    exportSettings.ExportContent.Add(userType, true);
                }

                tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                tableLayoutPanel2.Controls.Add(GetCheckBox(userType, exportSettings.ExportContent[userType]));
            }

            // The signatures checkbox exists only when some document has at least one signature;
            // otherwise the field stays null and the stored ExportSignatures value is kept on
            // export.
            if(dcs.Any(dc => HasSignature(dc.GetDocuments())))
            {
                exportSignaturesCheckBox = GetCheckBox(signatureTitle, exportSettings.ExportSignatures);
                tableLayoutPanel2.Controls.Add(exportSignaturesCheckBox);
            }

            // Runs after all checkboxes exist so the export button's initial state matches the
            // stored choices.
            ValidateSettings();

            // Appends the item count to the title, e.g. "Экспорт документов (3)".
            Text = string.Format("{0} ({1})", Text, dcs.Count);
        }

        private void InitWorker(IEnumerable<ExportDCCommand> commands)
        {
            var queuedWorker = new CommandWorkerQueue(commands.Cast<ICommand>());
            // The dialog is passed both as the owning form and as the processor, so progress
            // callbacks land in Before, After, Failed and Completed.
            worker = new ExportDocumentsBackgroundWorker(this, this, queuedWorker);
        }

        private IList<ExportDCCommand> CreateExportCommands(IEnumerable<IDC> dcs)
        {
            // One path provider is built from the current settings and shared by every command.
            var exportDcPathProvider = new ExportDCPathProvider(exportSettings, new GUIRepresentationsFactory());
            return dcs.Select(dc => new ExportDCCommand(exportSettings, exportDcPathProvider, dc)).ToList();
        }

        private bool HasSignature(IEnumerable<IDocument> documents)
        {
            return documents.Any(d => d.Signatures.Count > 0);
        }

        [CanBeNull]
        private IEnumerable<string> FindDocumentsUserTypes(IEnumerable<IDC> dcs, DocumentMatchGroup documentMatchGroup)
        {
            // Only documents in the OnlyDownloaded region are matched, and non-exportable ones are
            // dropped before their user types are taken.
            return dcs.SelectMany(dc => documentMatchGroup.FindDocuments(dc.GetDocuments(), null, DocumentDisplayRegion.OnlyDownloaded))
                      .Where(doc => doc.IsExportable)
                      .Select(document => document.UserType);
        }

        [NotNull]
        private CheckBox GetCheckBox(string text, bool check)
        {
            // The checkbox text doubles as its key: CreateExportSettings and IsExportContentEmpty
            // look entries up by Text.
            var checkBox = new CheckBox {AutoEllipsis = true, Text = text, Checked = check, Dock = DockStyle.Fill, Padding = Padding.Empty, Margin = Padding.Empty};
            checkBox.CheckedChanged += ContentChanged;
            return checkBox;
        }

        private void ContentChanged(object sender, EventArgs e)
        {
            ValidateSettings();
        }

        private bool IsExportContentEmpty()
        {
            // The panel holds only checkboxes; the signatures box is told apart by its title, so
            // it never counts as chosen content.
            foreach(CheckBox check in tableLayoutPanel2.Controls)
            {
                if(check.Checked && check.Text != signatureTitle)
                {
                    return false;
                }
            }
            return true;
        }

        private void exportButton_Click(object sender, EventArgs e)
        {
            // The field is replaced before the commands are built, because CreateExportCommands
            // reads it.
            exportSettings = CreateExportSettings();
            exportDCSettingsStore.Save(dcType, exportSettings);
            var commands = CreateExportCommands(dcs);
            InitProgressView(commands.Count());
            InitWorker(commands);
            worker.Run();
        }

        private void InitProgressView(int count)
        {
            // Maximum is set before Value so the reset to zero stays within range.
            progressBar.Maximum = count;
            progressBar.Minimum = 0;
            progressBar.Value = 0;
            progressPanel.Visible = true;
            // Both panels fill the same area, so hiding one shows the other.
            configTableLayoutPanel.Visible = false;
            openFolderButton.Visible = false;
        }

        private IExportDCSettings CreateExportSettings()
        {
            foreach(CheckBox check in tableLayoutPanel2.Controls)
            {
                // Only keys already in the map are updated, so the signatures and grouping boxes
                // are skipped and entries for types not shown here keep their stored value.
                if(exportSettings.ExportContent.ContainsKey(check.Text))
                {
                    exportSettings.ExportContent[check.Text] = check.Checked;
                }
            }

            var exportSignatures = exportSettings.ExportSignatures;
            if (exportSignaturesCheckBox != null)
            {
                exportSignatures = exportSignaturesCheckBox.Checked;
            }
            return new ExportDCSettings(new Core.Directory(exportDirectoryTextBox.Text), exportSettings.ExportContent, groupCheckBox.Checked, exportSignatures);
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            var dialog = new FolderBrowserDialog {Description = "Выберете папку, в которую будут экспортированы документообороты."};
            if(dialog.ShowDialog(this) == DialogResult.OK)
            {
                exportDirectoryTextBox.Text = dialog.SelectedPath;
            }
        }

        private void exportDirectoryTextBox_TextChanged(object sender, EventArgs e)
        {
            ValidateSettings();
        }

        private void ValidateSettings()
        {
            // The first non-null message wins: path validity, then emptiness, then content.
            var error = CheckCorrectPath();
            error = error ?? CheckPathNotEmpty();
            error = error ?? CheckContent();
            errorProvider.SetIconAlignment(exportButton, ErrorIconAlignment.MiddleLeft);
            errorProvider.SetError(exportButton, error);
            exportButton.Enabled = string.IsNullOrEmpty(error);
            if (exportSignaturesCheckBox != null)
            {
                // Signatures cannot be chosen while no document type is checked.
                exportSignaturesCheckBox.Enabled = !IsExportContentEmpty();
            }
        }

        private string CheckContent()
        {
            if(!IsExportContentEmpty())
            {
                return null;
            }
            return "Выберите хотя бы один документ для экспорта.";
        }

        private string CheckPathNotEmpty()
        {
            return string.IsNullOrEmpty(exportDirectoryTextBox.Text) ? "Укажите путь до папки экспорта." : null;
        }

        private string CheckCorrectPath()
        {
            try
            {
                // The Directory constructor is used only as a check; its exception message becomes
                // the shown error.
                new Core.Directory(exportDirectoryTextBox.Text);
                return null;
            }
            catch(Exception e)
            {
                return e.Message;
            }
        }

        private void ExportDCDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing mid-export cancels the worker; before export it is still null.
            if(worker != null)
            {
                worker.CancelAsync();
            }
        }

        private void cancelExportButton_Click(object sender, EventArgs e)
        {
            // Disabled at once so a second click cannot run before Close.
            cancelExportButton.Enabled = false;
            if(worker != null)
            {
                worker.CancelAsync();
            }
            Close();
        }

        private void openFolderButton_Click(object sender, EventArgs e)
        {
            // The path comes from the current text box; CreateExportSettings also rewrites the
            // checkbox states into the map. The folder is opened only if it exists, and the dialog
            // closes either way.
            var exportPath = CreateExportSettings().BaseDirectory.FullPath;
            if(new DirectoryInfo(exportPath).Exists)
            {
                Process.Start(exportPath);
            }

            Close();
        }

        /// <summary>
        /// One store is shared by all dialog instances and reads and writes the export settings
        /// file.
        /// </summary>
        private static readonly IExportDCSettingsStore exportDCSettingsStore = new ExportDCSettingsStore(GetSettingsFile());

        private class ExportDocumentsBackgroundWorker : CommandsBackgroundWorker
        {
            public ExportDocumentsBackgroundWorker(Form form, IWorkerProcessor<ICommand> workerProcessor, CommandWorkerQueue commandWorkerQueue)
                : base(form, commandWorkerQueue, workerProcessor)
            {
            }

            protected override void Failed(ICommand command, Exception exception)
            {
                // Overrides the base failure handling by setting OnStopping on the failed command.
                command.OnStopping = true;
            }
        }

        private static File GetSettingsFile()
        {
            return new File(ApplicationLocation.ConfigurationLocation.ExportSettingFile.GetPath());
        }

        /// <summary>
        /// The config and progress panels occupy the same docked area, with the progress panel
        /// hidden; Enter maps to exportButton and Esc to cancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            configTableLayoutPanel = new TableLayoutPanel();
            warningLabel = new Label();
            cancelButton = new Button();
            exportButton = new Button();
            browseButton = new Button();
            exportDirectoryTextBox = new TextBox();
            groupCheckBox = new CheckBox();
            directoryLabel = new Label();
            contentLabel = new Label();
            tableLayoutPanel2 = new TableLayoutPanel();
            errorProvider = new ErrorProvider(components);
            progressPanel = new Panel();
            openFolderButton = new Button();
            doneLabel = new Label();
            cancelExportButton = new Button();
            progressBar = new ProgressBar();
            configTableLayoutPanel.SuspendLayout();
            ((ISupportInitialize) (errorProvider)).BeginInit();
            progressPanel.SuspendLayout();
            SuspendLayout();
            //
            // configTableLayoutPanel
            //
            configTableLayoutPanel.AutoSize = true;
            configTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            configTableLayoutPanel.ColumnCount = 3;
            configTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            configTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 358F));
            configTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            configTableLayoutPanel.Controls.Add(warningLabel, 0, 0);
            configTableLayoutPanel.Controls.Add(cancelButton, 2, 5);
            configTableLayoutPanel.Controls.Add(exportButton, 1, 5);
            configTableLayoutPanel.Controls.Add(browseButton, 2, 1);
            configTableLayoutPanel.Controls.Add(exportDirectoryTextBox, 1, 1);
            configTableLayoutPanel.Controls.Add(groupCheckBox, 1, 2);
            configTableLayoutPanel.Controls.Add(directoryLabel, 0, 1);
            configTableLayoutPanel.Controls.Add(contentLabel, 0, 3);
            configTableLayoutPanel.Controls.Add(tableLayoutPanel2, 1, 3);
            configTableLayoutPanel.Dock = DockStyle.Fill;
            configTableLayoutPanel.Location = new Point(6, 6);
            configTableLayoutPanel.Margin = new Padding(6);
            configTableLayoutPanel.Name = "configTableLayoutPanel";
            configTableLayoutPanel.RowCount = 6;
            configTableLayoutPanel.RowStyles.Add(new RowStyle());
            configTableLayoutPanel.RowStyles.Add(new RowStyle());
            configTableLayoutPanel.RowStyles.Add(new RowStyle());
            configTableLayoutPanel.RowStyles.Add(new RowStyle());
            configTableLayoutPanel.RowStyles.Add(new RowStyle());
            configTableLayoutPanel.RowStyles.Add(new RowStyle());
            configTableLayoutPanel.Size = new Size(518, 302);
            configTableLayoutPanel.TabIndex = 0;
            //
            // warningLabel
            //
            warningLabel.AutoSize = true;
            configTableLayoutPanel.SetColumnSpan(warningLabel, 2);
            warningLabel.Dock = DockStyle.Fill;
            warningLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (204)));
            warningLabel.Location = new Point(3, 0);
            warningLabel.Margin = new Padding(3, 0, 3, 15);
            warningLabel.Name = "warningLabel";
            warningLabel.Size = new Size(427, 13);
            warningLabel.TabIndex = 5;
            warningLabel.Text = "При экспорте предыдущие версии документов заменяются.";
            //
            // cancelButton
            //
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(436, 120);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 24);
            cancelButton.TabIndex = 6;
            cancelButton.Text = "Отмена";
            cancelButton.UseVisualStyleBackColor = true;
            //
            // exportButton
            //
            exportButton.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Right)));
            exportButton.AutoSize = true;
            exportButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            exportButton.Location = new Point(330, 120);
            exportButton.Name = "exportButton";
            exportButton.Size = new Size(100, 23);
            exportButton.TabIndex = 7;
            exportButton.Text = "Экспортировать";
            exportButton.UseVisualStyleBackColor = true;
            exportButton.Click += exportButton_Click;
            //
            // browseButton
            //
            browseButton.Location = new Point(436, 31);
            browseButton.Name = "browseButton";
            browseButton.Size = new Size(75, 24);
            browseButton.TabIndex = 2;
            browseButton.Text = "Обзор";
            browseButton.UseVisualStyleBackColor = true;
            browseButton.Click += browseButton_Click;
            //
            // exportDirectoryTextBox
            //
            exportDirectoryTextBox.Dock = DockStyle.Fill;
            exportDirectoryTextBox.Location = new Point(78, 31);
            exportDirectoryTextBox.Name = "exportDirectoryTextBox";
            exportDirectoryTextBox.Size = new Size(352, 24);
            exportDirectoryTextBox.TabIndex = 1;
            exportDirectoryTextBox.TextChanged += exportDirectoryTextBox_TextChanged;
            //
            // groupCheckBox
            //
            groupCheckBox.AutoSize = true;
            configTableLayoutPanel.SetColumnSpan(groupCheckBox, 2);
            groupCheckBox.Location = new Point(78, 61);
            groupCheckBox.Margin = new Padding(3, 3, 3, 15);
            groupCheckBox.Name = "groupCheckBox";
            groupCheckBox.Size = new Size(246, 17);
            groupCheckBox.TabIndex = 3;
            groupCheckBox.Text = "Группировать документы по организациям";
            groupCheckBox.UseVisualStyleBackColor = true;
            //
            // directoryLabel
            //
            directoryLabel.AutoSize = true;
            directoryLabel.Location = new Point(3, 36);
            directoryLabel.Margin = new Padding(3, 8, 3, 0);
            directoryLabel.Name = "directoryLabel";
            directoryLabel.Size = new Size(42, 13);
            directoryLabel.TabIndex = 8;
            directoryLabel.Text = "Папка:";
            //
            // contentLabel
            //
            contentLabel.AutoSize = true;
            contentLabel.Location = new Point(3, 101);
            contentLabel.Margin = new Padding(3, 8, 3, 3);
            contentLabel.Name = "contentLabel";
            contentLabel.Size = new Size(69, 13);
            contentLabel.TabIndex = 9;
            contentLabel.Text = "Документы:";
            //
            // tableLayoutPanel2
            //
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel2.ColumnCount = 1;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.Dock = DockStyle.Fill;
            tableLayoutPanel2.Location = new Point(78, 96);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.Size = new Size(352, 18);
            tableLayoutPanel2.TabIndex = 0;
            //
            // errorProvider
            //
            errorProvider.ContainerControl = this;
            //
            // progressPanel
            //
            progressPanel.Controls.Add(openFolderButton);
            progressPanel.Controls.Add(doneLabel);
            progressPanel.Controls.Add(cancelExportButton);
            progressPanel.Controls.Add(progressBar);
            progressPanel.Dock = DockStyle.Fill;
            progressPanel.Location = new Point(6, 6);
            progressPanel.Name = "progressPanel";
            progressPanel.Size = new Size(518, 302);
            progressPanel.TabIndex = 1;
            progressPanel.Visible = false;
            //
            // openFolderButton
            //
            openFolderButton.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            openFolderButton.AutoSize = true;
            openFolderButton.Location = new Point(261, 276);
            openFolderButton.Name = "openFolderButton";
            openFolderButton.Size = new Size(173, 24);
            openFolderButton.TabIndex = 4;
            openFolderButton.Text = "Открыть папку с документами";
            openFolderButton.UseVisualStyleBackColor = true;
            openFolderButton.Visible = false;
            openFolderButton.Click += openFolderButton_Click;
            //
            // doneLabel
            //
            doneLabel.AutoSize = true;
            doneLabel.Location = new Point(3, 68);
            doneLabel.Name = "doneLabel";
            doneLabel.Size = new Size(203, 13);
            doneLabel.TabIndex = 3;
            doneLabel.Text = "Документы успешно экспортированы.";
            doneLabel.Visible = false;
            //
            // cancelExportButton
            //
            cancelExportButton.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            cancelExportButton.Location = new Point(440, 276);
            cancelExportButton.Name = "cancelExportButton";
            cancelExportButton.Size = new Size(75, 24);
            cancelExportButton.TabIndex = 1;
            cancelExportButton.Text = "Отмена";
            cancelExportButton.UseVisualStyleBackColor = true;
            cancelExportButton.Click += cancelExportButton_Click;
            //
            // progressBar
            //
            progressBar.Anchor = ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            progressBar.Location = new Point(3, 16);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(512, 23);
            progressBar.Step = 1;
            progressBar.TabIndex = 0;
            //
            // ExportDCDialog
            //
            AcceptButton = exportButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = cancelButton;
            ClientSize = new Size(530, 314);
            Controls.Add(progressPanel);
            Controls.Add(configTableLayoutPanel);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ExportDCDialog";
            Padding = new Padding(6);
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Экспорт документов";
            FormClosing += ExportDCDialog_FormClosing;
            configTableLayoutPanel.ResumeLayout(false);
            configTableLayoutPanel.PerformLayout();
            ((ISupportInitialize) (errorProvider)).EndInit();
            progressPanel.ResumeLayout(false);
            progressPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private readonly IDCDocumentsOrderFactory documentsOrderFactory;
        /// <summary>
        /// Replaced by a fresh settings object on each export.
        /// </summary>
        private IExportDCSettings exportSettings;

        [CanBeNull]
        private CheckBox exportSignaturesCheckBox;

        private readonly DCType dcType;
        private readonly ExportDCSettingsUpdater exportSettingsUpdater;
        /// <summary>
        /// Null until the export button starts a run.
        /// </summary>
        private ExportDocumentsBackgroundWorker worker;
        private readonly IDC[] dcs;

        /// <summary>
        /// Serves both as the signatures checkbox label and as the marker that excludes it from
        /// content checks.
        /// </summary>
        private const string signatureTitle = "ЭЦП, соответствующие документам";
        private TableLayoutPanel configTableLayoutPanel;
        private TextBox exportDirectoryTextBox;
        private Button browseButton;
        private CheckBox groupCheckBox;
        private Label warningLabel;
        private Button cancelButton;
        private Button exportButton;
        private TableLayoutPanel tableLayoutPanel2;
        private Label directoryLabel;
        private Label contentLabel;
        private ErrorProvider errorProvider;
        private IContainer components;
        private Panel progressPanel;
        private Button cancelExportButton;
        private ProgressBar progressBar;
        private Label doneLabel;
        private Button openFolderButton;
    }
}
