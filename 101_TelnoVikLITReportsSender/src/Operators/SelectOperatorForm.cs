/*
 * Keeps the list of operators in the given OperatorsSettings, lets the user pick the current one
 * and sets whether only that operator's docflows are shown. Each control writes straight into the
 * settings as it changes, so the object passed in is edited in place, even if the dialog is not
 * closed with OK. AddOperator and RemoveOperator change the list and then call ShowOperators to
 * refill the list box. Selecting an item in the list box is what makes an operator current.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Images;

namespace TelnoVik.LIT.ReportsSender.Operators
{
    /// <summary>
    /// The operators who work in the program: their list (added and removed here), the one working now, and whether
    /// the lists show only the docflows that operator added. The settings it was given are changed as the user edits.
    /// </summary>
    public class SelectOperatorForm : FixedDialogForm
    {
        public SelectOperatorForm([NotNull] OperatorsSettings operatorsSettings)
            : base("Операторы", new Size(380, 300))
        {
            OperatorsSettings = operatorsSettings ?? throw new ArgumentNullException(nameof(operatorsSettings));
            // A missing list becomes an empty one, so the Contains, Add and Remove calls below can
            // rely on it.
            if (OperatorsSettings.Operators == null)
                OperatorsSettings.Operators = new List<string>();

            operatorsList = new ListBox {Dock = DockStyle.Fill, IntegralHeight = false};
            newOperatorTextBox = new TextBox {Dock = DockStyle.Fill};
            var addButton = new Button {Image = ReportsSenderImagesAccessor.AddOperator.Small, Width = 28, Dock = DockStyle.Right};
            var removeButton = new Button {Image = ReportsSenderImagesAccessor.RemoveOperator.Small, Width = 28, Dock = DockStyle.Right};
            addButton.Click += (sender, args) => AddOperator(newOperatorTextBox.Text);
            removeButton.Click += (sender, args) => RemoveOperator(operatorsList.SelectedItem as string);
            operatorsList.SelectedIndexChanged += (sender, args) => OperatorsSettings.CurrentOperator = operatorsList.SelectedItem as string;
            var addPanel = new Panel {Dock = DockStyle.Top, Height = 26};
            addPanel.Controls.Add(newOperatorTextBox);
            addPanel.Controls.Add(addButton);
            addPanel.Controls.Add(removeButton);
            onlyCurrentCheckBox = new CheckBox
                {
                    Dock = DockStyle.Bottom,
                    Text = "Показывать только документы текущего оператора",
                    Checked = OperatorsSettings.ShowDCsOnlyFromCurrentOperator
                };
            onlyCurrentCheckBox.CheckedChanged += (sender, args) => OperatorsSettings.ShowDCsOnlyFromCurrentOperator = onlyCurrentCheckBox.Checked;
            var okButton = new Button {Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK};
            // The list is added first so that it fills whatever space the docked label, panel,
            // check box and button leave.
            Controls.Add(operatorsList);
            Controls.Add(new Label {Dock = DockStyle.Top, Text = "Текущий оператор выбирается в списке:", Height = 20});
            Controls.Add(addPanel);
            Controls.Add(onlyCurrentCheckBox);
            Controls.Add(okButton);
            AcceptButton = okButton;
            ShowOperators();
        }

        public OperatorsSettings OperatorsSettings { get; }

        /// <summary>Adds the operator (its name trimmed) and makes it the current one; nothing for an empty or known name.</summary>
        public void AddOperator(string name)
        {
            var trimmed = (name ?? string.Empty).Trim();
            // For "  op1 " the stored name is "op1". It is skipped when "OP1" is already listed,
            // because the check ignores case.
            if (trimmed.Length == 0 || OperatorsSettings.Operators.Contains(trimmed, StringComparer.CurrentCultureIgnoreCase))
                return;
            OperatorsSettings.Operators.Add(trimmed);
            OperatorsSettings.CurrentOperator = trimmed;
            // The text box is cleared only after a name is added, so a rejected entry stays there
            // for editing.
            newOperatorTextBox.Clear();
            ShowOperators();
        }

        /// <summary>Removes the operator; the current one when it was, so none is current then.</summary>
        public void RemoveOperator(string name)
        {
            if (name == null || !OperatorsSettings.Operators.Remove(name))
                return;
            // A removed current operator is not left as the current one when its name is gone from
            // the list.
            if (OperatorsSettings.CurrentOperator == name)
                OperatorsSettings.CurrentOperator = null;
            ShowOperators();
        }

        private void ShowOperators()
        {
            // The current operator is read first because clearing the items can fire
            // SelectedIndexChanged, and its handler writes the cleared selection (null) into
            // CurrentOperator.
            var current = OperatorsSettings.CurrentOperator;
            operatorsList.BeginUpdate();
            operatorsList.Items.Clear();
            operatorsList.Items.AddRange(OperatorsSettings.Operators.Cast<object>().ToArray());
            operatorsList.EndUpdate();
            operatorsList.SelectedItem = current;
            // Written back after the selection is set, so a current operator whose name is not
            // among the items stays current instead of becoming null through the handler.
            OperatorsSettings.CurrentOperator = current;
        }

        private readonly ListBox operatorsList;
        private readonly TextBox newOperatorTextBox;
        private readonly CheckBox onlyCurrentCheckBox;
    }
}
