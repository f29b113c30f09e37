/*
 * Text box whose cell mask can be replaced through SetCellMask, with enabled state and text.
 */
using System;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui.TextBoxes
{
    public interface ICellTextBox
    {
        void SetCellMask(String newCellMask);
        bool Enabled { get; set; }
        String Text { get; set; }
    }
}
