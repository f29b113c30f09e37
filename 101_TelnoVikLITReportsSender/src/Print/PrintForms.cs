using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using log4net;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Presentation;

namespace TelnoVik.LIT.ReportsSender.Print
{
    /// <summary>The printer (the system's default one first chosen) and the number of copies.</summary>
    internal class PrinterChoicePanel : TableLayoutPanel
    {
        public PrinterChoicePanel()
        {
            ColumnCount = 2;
            AutoSize = true;
            Padding = new Padding(6);
            ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            printersComboBox = new ComboBox {DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill};
            copiesUpDown = new NumericUpDown {Minimum = 1, Maximum = 99, Value = 1, Width = 60};
            Controls.Add(new Label {Text = "Принтер:", AutoSize = true, Anchor = AnchorStyles.Left}, 0, 0);
            Controls.Add(printersComboBox, 1, 0);
            Controls.Add(new Label {Text = "Копий:", AutoSize = true, Anchor = AnchorStyles.Left}, 0, 1);
            Controls.Add(copiesUpDown, 1, 1);
        }

        /// <summary>
        /// Fills the list of the installed printers as the dialog loads; with none (the reason shown) there is nothing to
        /// choose, and the dialog ends as cancelled.
        /// </summary>
        public void LoadPrinters(Form dialog)
        {
            if (!TryLoadPrinters(dialog.Owner))
                dialog.BeginInvoke(new MethodInvoker(() =>
                    {
                        dialog.DialogResult = DialogResult.Cancel;
                        dialog.Close();
                    }));
        }

        private bool TryLoadPrinters(IWin32Window owner)
        {
            var printersProvider = new PrintersProvider(log);
            List<string> printers;
            try
            {
                printers = printersProvider.GetAll();
            }
            catch (Exception e)
            {
                log.Error("Cannot list the printers", e);
                MessageBox.Show(owner, e.Message, "Печать", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (printers.Count == 0)
            {
                MessageBox.Show(owner, "Не найдено ни одного принтера.", "Печать", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            printersComboBox.Items.Clear();
            printersComboBox.Items.AddRange(printers.Cast<object>().ToArray());
            var defaultPrinter = printersProvider.GetDefault();
            printersComboBox.SelectedItem = printers.Contains(defaultPrinter) ? defaultPrinter : printers[0];
            return true;
        }

        public PrintDocumentSettings Settings => new PrintDocumentSettings((string)printersComboBox.SelectedItem, (short)copiesUpDown.Value);

        private static readonly ILog log = LogManager.GetLogger("Core");
        private readonly ComboBox printersComboBox;
        private readonly NumericUpDown copiesUpDown;
    }

    /// <summary>The printing of one document: on which printer and how many copies.</summary>
    public class PrintOneDocumentForm : FixedDialogForm
    {
        public PrintOneDocumentForm()
            : base("Печать документа", new Size(380, 110))
        {
            printerChoice = new PrinterChoicePanel {Dock = DockStyle.Top};
            var cancelButton = new Button {Text = "Отмена", DialogResult = DialogResult.Cancel};
            var okButton = new Button {Text = "Печать", DialogResult = DialogResult.OK};
            var buttons = CreateButtonsRow(cancelButton, okButton);
            Controls.Add(printerChoice);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>The printer and copies chosen; read once the dialog ends with OK.</summary>
        public PrintDocumentSettings PrintDocumentSettings => printerChoice.Settings;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            printerChoice.LoadPrinters(this);
        }

        private readonly PrinterChoicePanel printerChoice;
    }

    /// <summary>
    /// The printing of the documents of several docflows of one kind: which kinds of documents (as the kind's print
    /// settings last kept them; a kind of document met for the first time is printed), whether the docflows go
    /// grouped by organization, the printer and copies. The choice is kept for the kind when the dialog ends with OK.
    /// </summary>
    public class PrintManyDocumentsForm : FixedDialogForm
    {
        public PrintManyDocumentsForm([NotNull] IPrintDCSettingsProvider printDCSettingsProvider)
            : base("Печать документов", new Size(420, 360))
        {
            this.printDCSettingsProvider = printDCSettingsProvider ?? throw new ArgumentNullException(nameof(printDCSettingsProvider));
            documentTypesListBox = new CheckedListBox {Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false};
            groupByOrgsCheckBox = new CheckBox {Text = "Группировать по организациям", Dock = DockStyle.Bottom, AutoSize = true, Padding = new Padding(6, 3, 0, 3)};
            printerChoice = new PrinterChoicePanel {Dock = DockStyle.Bottom};
            var cancelButton = new Button {Text = "Отмена", DialogResult = DialogResult.Cancel};
            okButton = new Button {Text = "Печать", DialogResult = DialogResult.OK};
            var buttons = CreateButtonsRow(cancelButton, okButton);
            Controls.Add(documentTypesListBox);
            Controls.Add(new Label {Text = "Печатать документы:", Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(6, 6, 0, 3)});
            Controls.Add(groupByOrgsCheckBox);
            Controls.Add(printerChoice);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            // Nothing to print leaves nothing to do.
            documentTypesListBox.ItemCheck += (sender, args) =>
                okButton.Enabled = documentTypesListBox.CheckedItems.Count + (args.NewValue == CheckState.Checked ? 1 : -1) > 0;
        }

        /// <summary>The docflows' kind and the kinds of their documents that can be printed.</summary>
        public void Init(DCType dcType, [NotNull] string[] documentsUserTypes)
        {
            if (documentsUserTypes == null) throw new ArgumentNullException(nameof(documentsUserTypes));
            this.dcType = dcType;
            var group = printDCSettingsProvider.GetDCTypeSettings(dcType) ?? new PrintDCGroup(dcType);
            documentTypesListBox.Items.Clear();
            foreach (var userType in documentsUserTypes)
            {
                var kept = group.PrintContents.FirstOrDefault(content => content.UserType == userType);
                documentTypesListBox.Items.Add(userType, kept?.Print ?? true);
            }
            groupByOrgsCheckBox.Checked = group.GroupByOrganizations;
            okButton.Enabled = documentTypesListBox.CheckedItems.Count > 0;
        }

        /// <summary>The printer and copies chosen; read once the dialog ends with OK.</summary>
        public PrintDocumentSettings PrintDocumentSettings => printerChoice.Settings;

        public bool GroupByOrgs => groupByOrgsCheckBox.Checked;

        /// <summary>The kinds of documents to print.</summary>
        public string[] GetSelectedDocuments() => documentTypesListBox.CheckedItems.Cast<string>().ToArray();

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            printerChoice.LoadPrinters(this);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
                KeepChoice();
            base.OnFormClosed(e);
        }

        /// <summary>The kind's settings keep what was chosen (the kinds of documents not shown now keep their choice).</summary>
        private void KeepChoice()
        {
            var group = printDCSettingsProvider.GetDCTypeSettings(dcType) ?? new PrintDCGroup(dcType);
            group.GroupByOrganizations = GroupByOrgs;
            for (var i = 0; i < documentTypesListBox.Items.Count; i++)
            {
                var userType = (string)documentTypesListBox.Items[i];
                var content = group.PrintContents.FirstOrDefault(kept => kept.UserType == userType);
                if (content == null)
                    group.PrintContents.Add(content = new PrintContent {UserType = userType});
                content.Print = documentTypesListBox.GetItemChecked(i);
            }
            printDCSettingsProvider.SetDCTypeSettings(group);
            try
            {
                printDCSettingsProvider.Save();
            }
            catch (Exception e)
            {
                // The printing goes on; the choice is asked again next time.
                log.Error("Cannot keep the print settings", e);
            }
        }

        private static readonly ILog log = LogManager.GetLogger("Core");
        private readonly IPrintDCSettingsProvider printDCSettingsProvider;
        private readonly CheckedListBox documentTypesListBox;
        private readonly CheckBox groupByOrgsCheckBox;
        private readonly PrinterChoicePanel printerChoice;
        private readonly Button okButton;
        private DCType dcType;
    }

    /// <summary>
    /// Prints the docflows one after another once shown, with the progress and a button that stops after the docflow
    /// being printed; a docflow that fails is told at the end and the others are printed.
    /// </summary>
    public class PrintProgressForm : FixedDialogForm
    {
        public PrintProgressForm()
            : base("Печать документов", new Size(380, 100))
        {
            ControlBox = false;
            stateLabel = new Label {Dock = DockStyle.Top, AutoSize = false, Height = 24, Padding = new Padding(6, 6, 0, 0)};
            progressBar = new ProgressBar {Dock = DockStyle.Top, Height = 20};
            stopButton = new Button {Text = "Остановить"};
            stopButton.Click += (sender, args) =>
                {
                    stopRequested = true;
                    stopButton.Enabled = false;
                };
            var buttons = CreateButtonsRow(stopButton);
            Controls.Add(progressBar);
            Controls.Add(stateLabel);
            Controls.Add(buttons);
        }

        /// <summary>What to print and how; <paramref name="printDC"/> prints one docflow's documents.</summary>
        public void Init([NotNull] IList<IDC> dcs, [NotNull] string[] documentTypes, [NotNull] IEnumerable<DocumentMatchGroup> groups,
                         [NotNull] PrintDocumentSettings printDocumentSettings,
                         [NotNull] Action<IDC, string[], IEnumerable<DocumentMatchGroup>, PrintDocumentSettings> printDC)
        {
            this.dcs = dcs ?? throw new ArgumentNullException(nameof(dcs));
            this.documentTypes = documentTypes ?? throw new ArgumentNullException(nameof(documentTypes));
            this.groups = groups ?? throw new ArgumentNullException(nameof(groups));
            this.printDocumentSettings = printDocumentSettings ?? throw new ArgumentNullException(nameof(printDocumentSettings));
            this.printDC = printDC ?? throw new ArgumentNullException(nameof(printDC));
            progressBar.Maximum = Math.Max(dcs.Count, 1);
            progressBar.Value = 0;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The printers need this thread (the HTML printer pumps its messages), so the loop runs here, letting the
            // stop button be pressed between the docflows.
            BeginInvoke(new MethodInvoker(PrintAll));
        }

        private void PrintAll()
        {
            var failed = 0;
            for (var i = 0; i < dcs.Count && !stopRequested; i++)
            {
                stateLabel.Text = $"Печать документооборота {i + 1} из {dcs.Count}";
                Application.DoEvents();
                try
                {
                    printDC(dcs[i], documentTypes, groups, printDocumentSettings);
                }
                catch (Exception e)
                {
                    failed++;
                    log.Error($"Cannot print the docflow {dcs[i].Id}", e);
                }
                progressBar.Value = i + 1;
                Application.DoEvents();
            }
            if (failed > 0)
                MessageBox.Show(this, $"Не удалось напечатать документы {failed} из {dcs.Count} документооборотов.", "Печать",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            DialogResult = stopRequested ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        private static readonly ILog log = LogManager.GetLogger("Core");
        private readonly Label stateLabel;
        private readonly ProgressBar progressBar;
        private readonly Button stopButton;
        private IList<IDC> dcs = new IDC[0];
        private string[] documentTypes = new string[0];
        private IEnumerable<DocumentMatchGroup> groups = new DocumentMatchGroup[0];
        private PrintDocumentSettings printDocumentSettings;
        private Action<IDC, string[], IEnumerable<DocumentMatchGroup>, PrintDocumentSettings> printDC;
        private bool stopRequested;
    }
}
