/*
 * Extends a list view with clipboard copying, multi-item selection, focus tracking, file drops and
 * its own right-click and focus drawing. Selection changes are batched: OnSelectedIndexChanged
 * only sets a flag, and the Application.Idle handler raises SelectionChanged and FocusedChanged
 * once per idle pass. WndProc intercepts raw window messages. A right press selects the item under
 * the cursor and shows the context menu without reaching the native control. Left presses near the
 * left edge are moved right, and after each paint a dotted outline is drawn around the focused
 * item. Subclasses choose the menu content by overriding SetContextMenuState.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
	public class ListViewExtended : ListViewExtendedBase
	{
		public delegate void FilesDropedDelegate(string[] fileNames);

		public event Action<ListViewItem> SingleSelectedItemChanged = item => { };
		public event EventHandler FocusedChanged = (o, arg) => { };
		public event EventHandler SelectionChanged = (o, arg) => { };
		public event FilesDropedDelegate FilesDroped = fileNames => { };

		/// <summary>
		/// Subscribes to the static Application.Idle event, and Dispose(true) unsubscribes again.
		/// </summary>
		protected ListViewExtended()
		{
			Application.Idle += Application_Idle;
		}

		/// <summary>
		/// Builds tab-separated text: a header row, then one row per selected item, each ending in
		/// CRLF. Column 0 is never copied as shown. When listViewItemInfo is given, its Column and
		/// GetInfo text take the first place. With columns Name, Size and Date and info column
		/// "Path", the header is "Path\tSize\tDate". With no selection nothing is copied.
		/// </summary>
		public void CopySelectedToClipboard(ListViewItemInfo listViewItemInfo)
		{
			if(SelectedIndices.Count < 1)
				return;
			var sb = new StringBuilder();
			var firstLine = new List<string>(Columns.Count);
			if(listViewItemInfo != null)
				firstLine.Add(listViewItemInfo.Column);
			for(var i = 1; i < Columns.Count; i++)
				firstLine.Add(Columns[i].Text);
			sb.Append(string.Join("\t", firstLine.ToArray()));
			sb.Append("\r\n");
			foreach(int itemIndex in SelectedIndices)
			{
				var item = Items[itemIndex];
				var subItems = item.SubItems;
				var nextLine = new List<string>(subItems.Count);
				if(listViewItemInfo != null)
					nextLine.Add(listViewItemInfo.GetInfo(item));
				for(var i = 1; i < subItems.Count; i++)
					nextLine.Add(subItems[i].Text);
				sb.Append(string.Join("\t", nextLine.ToArray()));
				sb.Append("\r\n");
			}
			Clipboard.SetDataObject(sb.ToString());
		}

		/// <summary>
		/// Adds to the current selection without clearing it and skips null entries. Focus goes to
		/// the lowest selected index, which may not be the first argument. Only the first argument
		/// is scrolled into view, and only if it is not null.
		/// </summary>
		public void Select(params ListViewItem[] items)
		{
			BeginUpdate();
			try
			{
				foreach(ListViewItem item in items)
				{
					if(item != null)
						item.Selected = true;
				}
			}
			finally
			{
				EndUpdate();
			}
			Focus();
			FocusFirstSelectedItem();
			var firstOrDefault = items.FirstOrDefault();
			if(firstOrDefault != null)
				firstOrDefault.EnsureVisible();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
				Application.Idle -= Application_Idle;
			base.Dispose(disposing);
		}

		/// <summary>
		/// A newly selected item always takes focus. SingleSelectedItemChanged fires only when
		/// exactly one item is selected after the change. When an item is deselected, focus moves
		/// to the lowest remaining selected index.
		/// </summary>
		protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
		{
			base.OnItemSelectionChanged(e);
			if(e.IsSelected)
			{
				e.Item.Focused = true;
				if(SelectedIndices.Count == 1)
					FireSingleSelectedItemChanged(e.Item);
			}
			else
			{
				if(SelectedIndices.Count > 0)
					Items[SelectedIndices[0]].Focused = true;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			RefreshSmart();
		}

		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			base.OnDragDrop(drgevent);
			if(drgevent.Data.GetDataPresent(DataFormats.FileDrop))
			{
				var fileNames = (string[]) drgevent.Data.GetData(DataFormats.FileDrop);
				// BeginInvoke delays the event until the drag-drop handling has returned.
				BeginInvoke(new MethodInvoker(() => FilesDroped(fileNames)));
			}
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			UpdateFirstItem();
			// The flag is consumed and reset by Application_Idle.
			selectionChanged = true;
		}

		protected override void WndProc(ref Message message)
		{
			if(message.Msg == WM_RBUTTONDOWN) //Перехватывает сообщения правой кнопки мыши(на Windows XP)
			{
				// LParam holds x in the low 16 bits and y in the high 16 bits. Casting to Int16
				// keeps negative coordinates negative.
				int x = (Int16) message.LParam;
				int y = (Int16) ((int) message.LParam >> 16);
				var item = GetItemAt(x, y);

				if(item != null)
				{
					if(!item.Selected) //если элемент не выделен, то выделяем
					{
						ClearSelection();
						item.Selected = true;
					}
					FocusItem(item);
				}
				SetContextMenuState(true);
				if(ContextMenu != null)
					ContextMenu.Show(this, new Point(x, y));
				OnMouseDown(new MouseEventArgs(MouseButtons.Right, 1, x, y, 0));
				// Returning here means base.WndProc never sees the right press.
				return;
			}
			if(message.Msg == WM_LBUTTONDOWN) //Перехватывает сообщения левой кнопки мыши(на Windows XP)
			{
				int x = (Int16) message.LParam;
				int y = (Int16) ((int) message.LParam >> 16);
				if(x < identColumnWidth) //для всех кроме иконки обновляем положение сообщения мыши на предыдущий с identColumnWidth 
					message.LParam = (IntPtr) ((y << 16) + identColumnWidth);
			}
			if(message.Msg == WM_NOTIFY) //Перехватывает уведомления от дочерних элементов
			{
				var nmhdr = (NMHDR) message.GetLParam(typeof(NMHDR));
				switch(nmhdr.code)
				{
				// A right-click notification sets the menu state to false, whereas a right press
				// over the list sets it to true.
				case NM_RCLICK:
					SetContextMenuState(false);
					break;
				case HDN_ITEMCHANGEDW:
					RefreshSmart();
					break;
				}
			}
			base.WndProc(ref message);
			// The outline is drawn after base painting so that it stays on top. A solid white
			// rectangle goes under the dotted black one, which gives alternating black and white
			// dots. Subtracting 1 keeps the outline inside the item bounds.
			if(message.Msg == WM_PAINT)
			{
				if(FocusedItem != null)
				{
					Rectangle rect = FocusedItem.GetBounds(ItemBoundsPortion.ItemOnly);
					using(var pen = new Pen(Brushes.Black, 1))
					using(var whitePen = new Pen(Color.White))
					using(var graphics = CreateGraphics())
					{
						pen.DashStyle = DashStyle.Dot;
						graphics.DrawRectangle(whitePen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
						graphics.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
					}
				}
			}
		}

		protected virtual void SetContextMenuState(bool showMainContentMenu)
		{
		}

		protected virtual void OnSelectionChanged()
		{
			SelectionChanged(this, EventArgs.Empty);
			FocusedChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Also raises FocusedChanged and repaints the control, so that WndProc redraws the outline
		/// at the new item.
		/// </summary>
		protected void FocusItem(ListViewItem item)
		{
			item.Focused = true;
			FocusedChanged(this, EventArgs.Empty);
			Refresh();
		}

		private void FireSingleSelectedItemChanged(ListViewItem item)
		{
			SingleSelectedItemChanged(item);
		}

		private void FocusFirstSelectedItem()
		{
			if(SelectedIndices.Count > 0)
				FocusItem(Items[SelectedIndices[0]]);
		}

		private void Application_Idle(object sender, EventArgs e)
		{
			if(selectionChanged)
			{
				try
				{
					OnSelectionChanged();
				}
				finally
				{
					// The flag is reset in finally, so an exception from a handler does not make
					// the events fire again on every idle pass.
					selectionChanged = false;
				}
			}
		}

		private void ClearSelection()
		{
			foreach(int selectedIndex in SelectedIndices)
			{
				Items[selectedIndex].Selected = false;
			}
		}

		private void UpdateFirstItem()
		{
			// Only applies when items exist but none is selected. It sets and then clears Focused
			// on item 0.
			if(Items.Count > 0 && SelectedIndices.Count < 1)
			{
				var item = Items[0];
				if(item != null)
				{
					item.Focused = true;
					item.Focused = false;
				}
			}
		}

		/// <summary>
		/// The left press threshold in pixels used by WndProc.
		/// </summary>
		protected const int identColumnWidth = 42;
		private const int WM_RBUTTONDOWN = 0x0204;
		private const int WM_LBUTTONDOWN = 0x0201;
		private const int WM_NOTIFY = 0x004E;
		private const int WM_PAINT = 0x000F;
		private const int NM_RCLICK = -5;
		private const int HDN_ITEMCHANGEDW = -321;
		private bool selectionChanged;
	}
}
