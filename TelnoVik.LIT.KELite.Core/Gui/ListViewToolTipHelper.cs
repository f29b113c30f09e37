// TelnoVik.LIT.KELite.Core.Gui: tooltips of the cells of a list view.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.KELite.Core.Gui
{
    /// <summary>
    /// Shows over a list view the tooltip of the cell under the mouse: the text the function gives for the row and its
    /// column (none for an empty text). The tooltip is one of the components, so it goes with the form.
    /// </summary>
    public class ListViewToolTipHelper
    {
        private readonly ListView listView;
        private readonly Func<ListViewItem, ColumnHeader, string> getToolTipText;
        private readonly ToolTip toolTip;
        private string shownText = string.Empty;

        public ListViewToolTipHelper(ListView listView, IContainer components, Func<ListViewItem, ColumnHeader, string> getToolTipText)
        {
            this.listView = listView ?? throw new ArgumentNullException(nameof(listView));
            this.getToolTipText = getToolTipText ?? throw new ArgumentNullException(nameof(getToolTipText));
            toolTip = components == null ? new ToolTip() : new ToolTip(components);
            listView.ShowItemToolTips = false;
            listView.MouseMove += (sender, args) => ShowFor(args.Location);
            listView.MouseLeave += (sender, args) => Hide();
        }

        private void ShowFor(Point location)
        {
            var hit = listView.HitTest(location);
            var text = string.Empty;
            if (hit.Item != null)
            {
                var columnIndex = hit.SubItem == null ? 0 : hit.Item.SubItems.IndexOf(hit.SubItem);
                var column = columnIndex >= 0 && columnIndex < listView.Columns.Count ? listView.Columns[columnIndex] : null;
                text = getToolTipText(hit.Item, column) ?? string.Empty;
            }
            if (text == shownText)
                return;
            shownText = text;
            if (text.Length == 0)
                toolTip.Hide(listView);
            else
                toolTip.Show(text, listView, location.X + 16, location.Y + 16);
        }

        private void Hide()
        {
            shownText = string.Empty;
            toolTip.Hide(listView);
        }
    }
}
