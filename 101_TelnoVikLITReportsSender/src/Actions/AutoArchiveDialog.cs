/*
 * Shows counters of the docflows chosen for archiving and lets the user accept, refuse, or change
 * the settings first. The caller hands in the first choice and a function that makes a new choice
 * from settings. After the settings dialog closes with OK, that function is run on the settings
 * read back from the provider, and the new descriptor replaces the old one. Every time the
 * descriptor is set, ShowCounters redraws the text and enables the archive button only when there
 * is something to move. The caller reads DCListDescriptor and AutoArchiveSettingsUpdated once the
 * dialog has closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.ReportsSender.Settings.CommonSettings;
using TelnoVik.LIT.ReportsSender.Tools;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    /// <summary>
    /// Asks whether to move to the archive the docflows the automatic archiving chose (how many of each kind, how many
    /// unread); its settings can be changed from here, and the docflows are then chosen anew by them.
    /// </summary>
    internal class AutoArchiveDialog : Form
    {
        /// <summary>Why the archiving runs: the program is closing, or the user asked for it.</summary>
        public enum Mode
        {
            /// <summary>
            /// Changes only the caption: this value adds "before exiting the program" to it.
            /// </summary>
            StandartExit,
            Forced
        }

        /// <summary>
        /// Any null argument throws ArgumentNullException. The descriptor passed in is the one
        /// shown and returned unless the settings are changed.
        /// </summary>
        public AutoArchiveDialog([NotNull] IReportsSenderSettingsProvider reportsSenderSettingsProvider, [NotNull] IDCListDescriptor dcListDescriptor, Mode mode,
                                 [NotNull] Func<AutoArchiveSettings, IDCListDescriptor> chooseDCs, [NotNull] IDCTypesPermissions dcTypesPermissions)
        {
            this.reportsSenderSettingsProvider = reportsSenderSettingsProvider ?? throw new ArgumentNullException(nameof(reportsSenderSettingsProvider));
            this.chooseDCs = chooseDCs ?? throw new ArgumentNullException(nameof(chooseDCs));
            this.dcTypesPermissions = dcTypesPermissions ?? throw new ArgumentNullException(nameof(dcTypesPermissions));
            DCListDescriptor = dcListDescriptor ?? throw new ArgumentNullException(nameof(dcListDescriptor));

            Text = "Автоархивация";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(520, 240);
            var captionLabel = new Label
                {
                    Dock = DockStyle.Top,
                    Height = 40,
                    Padding = new Padding(8),
                    Text = mode == Mode.StandartExit
                               ? "Перед выходом из программы в архив будут перенесены документы:"
                               : "В архив будут перенесены документы:"
                };
            countersLabel = new Label {Dock = DockStyle.Fill, Padding = new Padding(8)};
            // With right-to-left flow the first control added sits at the right edge, so the
            // buttons read settings, archive, cancel from left to right.
            var buttons = new FlowLayoutPanel {Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft};
            var cancelButton = new Button {Text = "Не переносить", AutoSize = true, DialogResult = DialogResult.Cancel};
            archiveButton = new Button {Text = "Перенести в архив", AutoSize = true, DialogResult = DialogResult.OK};
            // Has no DialogResult, so clicking it opens the settings without closing this dialog.
            var settingsButton = new Button {Text = "Настройки...", AutoSize = true};
            settingsButton.Click += (sender, args) => ChangeSettings();
            buttons.Controls.AddRange(new Control[] {cancelButton, archiveButton, settingsButton});
            // The Fill label is added before the docked caption and button row, so it takes only
            // the room they leave.
            Controls.Add(countersLabel);
            Controls.Add(captionLabel);
            Controls.Add(buttons);
            AcceptButton = archiveButton;
            CancelButton = cancelButton;
            // Runs last because it needs countersLabel, archiveButton and DCListDescriptor to be
            // set.
            ShowCounters();
        }

        /// <summary>The docflows to move, as chosen by the settings last saved here.</summary>
        public IDCListDescriptor DCListDescriptor { get; private set; }

        /// <summary>The settings were changed here and the docflows chosen anew.</summary>
        public bool AutoArchiveSettingsUpdated { get; private set; }

        private void ChangeSettings()
        {
            using (var dialog = new AutoArchiveSettingsDialog(reportsSenderSettingsProvider, dcTypesPermissions))
            {
                // Any result but OK returns before anything else happens, leaving the descriptor
                // and the update flag as they were. The settings dialog is disposed before the new
                // choice is made.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            // Reads the settings back from the provider rather than from the dialog, so the new
            // choice uses whatever the settings dialog saved there.
            DCListDescriptor = chooseDCs(reportsSenderSettingsProvider.Settings.AutoArchiveSettings);
            AutoArchiveSettingsUpdated = true;
            ShowCounters();
        }

        private void ShowCounters()
        {
            countersLabel.Text = DCListDescriptor.IsEmpty ? "Нет документов для переноса в архив." : DCListDescriptor.GetCountersText();
            // An empty choice disables archiving, so the only way out is to refuse or to change
            // the settings.
            archiveButton.Enabled = !DCListDescriptor.IsEmpty;
        }

        private readonly IReportsSenderSettingsProvider reportsSenderSettingsProvider;
        private readonly Func<AutoArchiveSettings, IDCListDescriptor> chooseDCs;
        private readonly IDCTypesPermissions dcTypesPermissions;
        private readonly Label countersLabel;
        private readonly Button archiveButton;
    }
}
