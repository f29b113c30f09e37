using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    /// <summary>A dialog of a fixed size shown over the window that opens it, without its own taskbar button.</summary>
    public class FixedDialogForm : Form
    {
        protected FixedDialogForm(string title, Size clientSize)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = clientSize;
        }

        /// <summary>The row of the dialog's buttons along its bottom, the first given at the right.</summary>
        protected static FlowLayoutPanel CreateButtonsRow(params Control[] buttons)
        {
            var row = new FlowLayoutPanel {Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft};
            row.Controls.AddRange(buttons);
            return row;
        }
    }
}
