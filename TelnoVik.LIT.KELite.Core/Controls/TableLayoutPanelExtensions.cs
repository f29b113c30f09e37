// TelnoVik.LIT.KELite.Core.Controls: measuring the program's controls.
using System;
using System.Windows.Forms;

namespace TelnoVik.LIT.KELite.Core.Controls
{
    public static class TableLayoutPanelExtensions
    {
        /// <summary>The height the panel gives the row that holds the control.</summary>
        public static int GetRowHeight(this TableLayoutPanel panel, Control control)
        {
            if (panel == null) throw new ArgumentNullException(nameof(panel));
            var row = panel.GetRow(control);
            if (row < 0) throw new ArgumentException("The control is not in the panel", nameof(control));
            return panel.GetRowHeights()[row];
        }
    }
}
