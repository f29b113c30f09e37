/*
 * Applies tooltip text to a control. Empty text turns the tooltip off. Non-empty text turns it on
 * and calls SetToolTip only when the text differs, so repeated mouse moves over the same item
 * leave an unchanged tooltip alone.
 */
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Common
{
    public class ToolTipTextUpdater
    {
        public void Update(Control control, ToolTip toolTip, IToolTipProvider toolTipProvider)
        {
            Update(control, toolTip, toolTipProvider.GetToolTipText());
        }

        public void Update(Control control, ToolTip toolTip, string toolTipText)
        {
            if (toolTipText != string.Empty)
            {
                toolTip.Active = true;
                if (toolTip.GetToolTip(control) != toolTipText)
                    toolTip.SetToolTip(control, toolTipText);
            }
            else
            {
                toolTip.Active = false;
            }
        }
    }
}
