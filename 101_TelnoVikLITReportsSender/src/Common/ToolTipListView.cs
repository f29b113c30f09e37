/*
 * A ListView with per-item tooltips. On every mouse move it finds the item under the pointer. If
 * the item's Tag is an IToolTipProvider, the shared ToolTip gets that provider's text through
 * ToolTipTextUpdater. Otherwise, including over empty space, the tooltip is switched off.
 */
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Common
{
    public class ToolTipListView : ListView
    {
        public ToolTipListView()
        {
            toolTipTextUpdater = new ToolTipTextUpdater();
            toolTip = new ToolTip();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            var listViewItem = GetItemAt(e.X, e.Y);

            var toolTipProvider = listViewItem?.Tag as IToolTipProvider;
            if (toolTipProvider != null)
                toolTipTextUpdater.Update(this, toolTip, toolTipProvider);
            else
                toolTip.Active = false;
        }

        private readonly ToolTipTextUpdater toolTipTextUpdater;
        private readonly ToolTip toolTip;
    }
}
