/*
 * Makes ComboBox's protected RefreshItem callable from outside, redrawing one item.
 */
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    public class ComboBoxExtended : ComboBox
    {
        public void RefreshItem(int index)
        {
            base.RefreshItem(index);
        }
    }
}
