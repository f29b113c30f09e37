using System;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    /// <summary>The period to receive documents for: from the start of its first day to the end of its last.</summary>
    public class SelectPeriodForm : Form
    {
        public SelectPeriodForm()
        {
            Text = "Получение документов за период";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(340, 110);
            periodControl = new PeriodStandartControl {Dock = DockStyle.Top, Caption = "Период:", AutoSize = true};
            var buttons = new FlowLayoutPanel {Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft};
            var cancelButton = new Button {Text = "Отмена", DialogResult = DialogResult.Cancel};
            var okButton = new Button {Text = "Получить", DialogResult = DialogResult.OK};
            buttons.Controls.AddRange(new Control[] {cancelButton, okButton});
            Controls.Add(periodControl);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>The start of the period's first day (local time).</summary>
        public DateTime From => periodControl.GetInterval().Start.Date;

        /// <summary>The end of the period's last day (local time).</summary>
        public DateTime To => periodControl.GetInterval().End.Date.AddDays(1).AddTicks(-1);

        private readonly PeriodStandartControl periodControl;
    }
}
