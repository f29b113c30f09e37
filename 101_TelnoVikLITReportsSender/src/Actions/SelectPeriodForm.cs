using System;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    /// <summary>The period to receive documents for: from the start of its first day to the end of its last.</summary>
    public class SelectPeriodForm : FixedDialogForm
    {
        public SelectPeriodForm()
            : base("Получение документов за период", new Size(340, 110))
        {
            periodControl = new PeriodStandartControl {Dock = DockStyle.Top, Caption = "Период:", AutoSize = true};
            var cancelButton = new Button {Text = "Отмена", DialogResult = DialogResult.Cancel};
            var okButton = new Button {Text = "Получить", DialogResult = DialogResult.OK};
            var buttons = CreateButtonsRow(cancelButton, okButton);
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
