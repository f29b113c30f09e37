/*
 * Keeps three lists: bunches (each a file with the descriptor read from it), attachments, and the
 * messages of files that could not be read. Every change to the bunches ends in Revalidate.
 * Revalidate rebuilds the rows, runs the validator over the descriptors, adds one error for each
 * unread file, and enables the commit button only when the result counts no errors. Attachments
 * are listed but never checked. Commit raises OnCommit with the bunch files and the attachments,
 * then closes the form with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.ConvertersPFR;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesRestrictions;

namespace TelnoVik.LIT.ReportsSender.AddPfrBunches
{
    /// <summary>
    /// The window a set of bunches (and its attachments) is put together in before it becomes a report to the pension
    /// fund: each bunch is read as it is added, the set is checked against the restrictions as it changes, and the
    /// set is handed on (OnCommit) only when the check found no errors.
    /// </summary>
    public class AddBunchesForm : Form
    {
        private readonly IPfrBunchDescriptorFactory bunchDescriptorFactory;
        private readonly IPfrBunchesValidator bunchesValidator;
        /// <summary>
        /// Item1 is the file and Item2 its descriptor. The rows are rebuilt in this order, so a row
        /// index is also the index here, which RemoveSelectedBunches relies on.
        /// </summary>
        private readonly List<Tuple<IFileDocumentProxy, IPfrBunchDescriptor>> bunches = new List<Tuple<IFileDocumentProxy, IPfrBunchDescriptor>>();
        private readonly List<IFileDocumentProxy> attachments = new List<IFileDocumentProxy>();
        /// <summary>
        /// Holds the messages of PfrBunchFormatException. They block the commit until any removal
        /// clears them.
        /// </summary>
        private readonly List<string> unreadFiles = new List<string>();
        private readonly ListView bunchesListView = new ListView {View = View.Details, FullRowSelect = true, Dock = DockStyle.Fill};
        private readonly ListBox attachmentsListBox = new ListBox {Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended};
        private readonly BunchValidationSummaryInfo validationInfo = new BunchValidationSummaryInfo {Dock = DockStyle.Top, ErrorColor = Color.MistyRose, WarningColor = Color.LemonChiffon};
        private readonly Label verdictLabel = new Label {Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(0, 4, 0, 4)};
        private readonly Button commitButton = new Button {Text = "Добавить", AutoSize = true};

        /// <summary>
        /// A null file list counts as empty. The first check runs here, so the initial files are
        /// shown and checked before the form appears.
        /// </summary>
        public AddBunchesForm([NotNull] string[] initBunchesFiles, [NotNull] IPfrBunchDescriptorFactory bunchDescriptorFactory, [NotNull] IPfrBunchesValidator bunchesValidator)
        {
            this.bunchDescriptorFactory = bunchDescriptorFactory ?? throw new ArgumentNullException(nameof(bunchDescriptorFactory));
            this.bunchesValidator = bunchesValidator ?? throw new ArgumentNullException(nameof(bunchesValidator));
            InitializeComponent();
            AddBunches(initBunchesFiles ?? new string[0]);
        }

        /// <summary>The set is added: its bunches and attachments.</summary>
        public event Action<IFileDocumentProxy[], IFileDocumentProxy[]> OnCommit;

        private void AddBunches(IEnumerable<string> files)
        {
            foreach (var file in files)
            {
                var proxy = new FileDocumentProxy(file);
                try
                {
                    // Only PfrBunchFormatException is caught. Any other exception ends the loop
                    // before Revalidate, keeping the bunches already added.
                    bunches.Add(Tuple.Create((IFileDocumentProxy)proxy, bunchDescriptorFactory.Create(proxy)));
                }
                catch (PfrBunchFormatException exception)
                {
                    unreadFiles.Add(exception.Message);
                }
            }
            Revalidate();
        }

        private void RemoveSelectedBunches()
        {
            // Indices go highest first so that each removal leaves the lower indices in place:
            // selecting rows 1 and 3 removes 3, then 1.
            foreach (var index in bunchesListView.SelectedIndices.Cast<int>().OrderByDescending(index => index).ToList())
                bunches.RemoveAt(index);
            // Unread files have no row that could be selected, so any removal drops all of their
            // messages.
            unreadFiles.Clear();
            Revalidate();
        }

        /// <summary>Shows the bunches, and what the restrictions find in the set (a file that is no bunch is an error of its own).</summary>
        private void Revalidate()
        {
            bunchesListView.BeginUpdate();
            bunchesListView.Items.Clear();
            foreach (var bunch in bunches)
                bunchesListView.Items.Add(new ListViewItem(new[]
                    {
                        bunch.Item1.FileName, bunch.Item2.FormName, bunch.Item2.PfrRegistrationNumber ?? string.Empty, bunch.Item2.ReportingPeriod?.ToString() ?? string.Empty
                    }));
            bunchesListView.EndUpdate();

            // Validator problems come first, then one Error for each unread file.
            var problems = bunchesValidator.Validate(bunches.Select(bunch => bunch.Item2).ToList())
                                           .Concat(unreadFiles.Select(message => new Problem(ProblemType.Error, message)))
                                           .ToList();
            var result = new BunchesCheckResult(problems);
            verdictLabel.Text = result.Verdict;
            // Problems tied to a form are shown as "form: message" together with the common
            // errors. Only the common warnings go to the warning list.
            validationInfo.BindValidations(result.commonErrors.Concat(result.formNameToProblems.SelectMany(pair => pair.Value.Select(message => pair.Key + ": " + message))).ToList(),
                                           result.commonWarnings);
            // Warnings alone do not block the commit.
            commitButton.Enabled = result.errorsCount == 0;
        }

        private void Commit()
        {
            // Hands the files on in the order they were added. Nothing is raised when no handler
            // is attached.
            OnCommit?.Invoke(bunches.Select(bunch => bunch.Item1).ToArray(), attachments.ToArray());
            DialogResult = DialogResult.OK;
            Close();
        }

        private void ChooseFiles(string title, Action<string[]> add)
        {
            // A cancelled choice adds nothing, so neither list changes.
            using (var dialog = new OpenFileDialog {Multiselect = true, Title = title})
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    add(dialog.FileNames);
        }

        /// <summary>
        /// Lays out four rows: bunches with their buttons, attachments with theirs, the check
        /// result across both columns, and then commit and cancel.
        /// </summary>
        private void InitializeComponent()
        {
            Text = "Добавление сведений ПФР";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(720, 520);

            bunchesListView.Columns.Add("Файл", 260);
            bunchesListView.Columns.Add("Форма", 120);
            bunchesListView.Columns.Add("Рег. номер", 120);
            bunchesListView.Columns.Add("Период", 160);

            var addBunchesButton = new Button {Text = "Добавить пачки...", AutoSize = true};
            addBunchesButton.Click += (sender, args) => ChooseFiles("Пачки ПФР", AddBunches);
            var removeBunchesButton = new Button {Text = "Удалить пачки", AutoSize = true};
            removeBunchesButton.Click += (sender, args) => RemoveSelectedBunches();
            var addAttachmentsButton = new Button {Text = "Добавить приложения...", AutoSize = true};
            addAttachmentsButton.Click += (sender, args) => ChooseFiles("Приложения", files =>
                {
                    foreach (var file in files)
                    {
                        attachments.Add(new FileDocumentProxy(file));
                        attachmentsListBox.Items.Add(System.IO.Path.GetFileName(file));
                    }
                });
            commitButton.Click += (sender, args) => Commit();
            var cancelButton = new Button {Text = "Отмена", DialogResult = DialogResult.Cancel, AutoSize = true};
            CancelButton = cancelButton;

            var layout = new TableLayoutPanel {Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4, Padding = new Padding(8)};
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 60F));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.Controls.Add(bunchesListView, 0, 0);
            var bunchButtons = new FlowLayoutPanel {FlowDirection = FlowDirection.TopDown, AutoSize = true};
            bunchButtons.Controls.AddRange(new Control[] {addBunchesButton, removeBunchesButton});
            layout.Controls.Add(bunchButtons, 1, 0);
            layout.Controls.Add(attachmentsListBox, 0, 1);
            layout.Controls.Add(addAttachmentsButton, 1, 1);
            var check = new Panel {Dock = DockStyle.Fill, AutoSize = true};
            check.Controls.Add(validationInfo);
            check.Controls.Add(verdictLabel);
            layout.Controls.Add(check, 0, 2);
            layout.SetColumnSpan(check, 2);
            var buttons = new FlowLayoutPanel {FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true};
            buttons.Controls.AddRange(new Control[] {cancelButton, commitButton});
            layout.Controls.Add(buttons, 0, 3);
            layout.SetColumnSpan(buttons, 2);
            Controls.Add(layout);
        }
    }
}
