/*
 * Supplies the header and per-item text that CopySelectedToClipboard puts in place of the list
 * view's own first column.
 */
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
	public abstract class ListViewItemInfo
	{
		protected ListViewItemInfo(string column)
		{
			this.column = column;
		}

		public string Column { get { return column; } }

		public abstract string GetInfo(ListViewItem listViewItem);

		private readonly string column;
	}
}
