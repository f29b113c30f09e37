/*
 * Builds a modal picker entirely in code: a details list with a name column and a version column,
 * plus a cancel button and an OK button. Each row keeps its KELiteDbInfo in Tag, and
 * SelectedDbInfo reads it back from there. OK is enabled only while exactly one row is selected,
 * and a double-click accepts the dialog in the same case. OnSetResult refills the rows from
 * CommandResult.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings.SelectDbName
{
    /// <summary>The databases of the program on the server (their name and version), one to be picked; they are read while the window is open.</summary>
    public class SelectDbNameForm : SelectDbNameFormBase, ISelectDbNameForm
    {
        public SelectDbNameForm()
        {
            Text = "Выбор базы данных";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 300);
            MinimizeBox = false;
            ShowInTaskbar = false;
            listView = new ListView {Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false};
            listView.Columns.Add("База данных", 260);
            listView.Columns.Add("Версия", 120);
            // The handler refers to okButton, which is assigned further down. This works because
            // the lambda runs only after construction has finished.
            listView.SelectedIndexChanged += (sender, args) => okButton.Enabled = listView.SelectedItems.Count == 1;
            listView.DoubleClick += (sender, args) =>
                {
                    // A double-click on empty space leaves nothing selected, so the dialog stays
                    // open.
                    if (SelectedDbInfo != null)
                        CloseDialogOK();
                };
            var buttons = new FlowLayoutPanel {Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft};
            var cancelButton = new Button {Text = "Отмена", DialogResult = DialogResult.Cancel};
            okButton = new Button {Text = "Выбрать", DialogResult = DialogResult.OK, Enabled = false};
            // Right-to-left flow puts the cancel button at the right edge and the OK button to its
            // left.
            buttons.Controls.AddRange(new Control[] {cancelButton, okButton});
            Controls.Add(listView);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// MultiSelect is off, so at most one row is selected. The result is null when no row is
        /// selected.
        /// </summary>
        public KELiteDbInfo SelectedDbInfo => listView.SelectedItems.Count == 1 ? (KELiteDbInfo)listView.SelectedItems[0].Tag : null;

        public void UpdateListView(IList<KELiteDbInfo> keLiteDbInfos)
        {
            // BeginUpdate and EndUpdate keep the list from repainting for each added row. A null
            // list would throw in the foreach loop.
            listView.BeginUpdate();
            listView.Items.Clear();
            foreach (var info in keLiteDbInfos)
                listView.Items.Add(new ListViewItem(new[] {info.DbName, info.Version}) {Tag = info});
            listView.EndUpdate();
        }

        /// <summary>The list read stays shown: the user picks from it.</summary>
        protected override void OnSetResult()
        {
            // CommandResult is shown as it stands, replacing any rows that were listed before.
            UpdateListView(CommandResult);
        }

        private readonly ListView listView;
        private readonly Button okButton;
    }
}
