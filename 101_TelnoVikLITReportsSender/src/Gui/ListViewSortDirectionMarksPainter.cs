/*
 * Shows or clears the sort arrow in a ListView column header by rewriting the header control's
 * item format through Win32 messages. Both public methods ignore a null column and pass on to the
 * private SetSortDirectionMark. That method gets the header handle from the ListView, reads the
 * column's current format with HDM_GETITEM, changes only the sort bits and writes the format back
 * with HDM_SETITEM.
 */
using System;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools.WinAPI;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    internal class ListViewSortDirectionMarksPainter
    {
        public ListViewSortDirectionMarksPainter([NotNull] ListView listView)
        {
            if(listView == null)
                throw new ArgumentNullException("listView");
            this.listView = listView;
        }

        public void ClearSortDirectionMark([CanBeNull] ColumnHeader columnHeader)
        {
            if(columnHeader == null)
                return;
            SetSortDirectionMark(columnHeader, SortDirection.None);
        }

        public void SetSortDirectionMark([CanBeNull] ColumnHeader columnHeader, bool ascending)
        {
            if(columnHeader == null)
                return;
            SetSortDirectionMark(columnHeader, ascending ? SortDirection.Ascending : SortDirection.Descending);
        }

        private void SetSortDirectionMark([NotNull] ColumnHeader columnHeader, SortDirection sortDirection)
        {
            if(columnHeader == null)
                throw new ArgumentNullException("columnHeader");

            var columnIndex = columnHeader.Index;

            // A ColumnHeader that belongs to no ListView reports Index -1, so there is no header
            // item to change.
            if(columnIndex == -1)
                return;

            var hHeader = GetHeaderHandle();

            var columnHeaderItem = new KELite.Tools.WinAPI.Structs.HDITEM();
            // Only the format field is requested, so the later HDM_SETITEM writes back just fmt
            // and leaves the text, width and image as they are.
            columnHeaderItem.mask = Constants.HDI_FORMAT;
            Funcs.SendMessage(hHeader, (uint)WindowsMessages.HDM_GETITEM, columnIndex, ref columnHeaderItem);
            columnHeaderItem.fmt = ModifyFormat(columnHeaderItem.fmt, sortDirection);
            Funcs.SendMessage(hHeader, (uint)WindowsMessages.HDM_SETITEM, columnIndex, ref columnHeaderItem);
        }

        /// <summary>
        /// Clears the opposite arrow bit before setting one, so a column never carries both arrows.
        /// Any other direction clears both and keeps the remaining format bits.
        /// </summary>
        protected static int ModifyFormat(int columnHeaderFormat, SortDirection sortDirection)
        {
            switch(sortDirection)
            {
            case SortDirection.Ascending:
                return (columnHeaderFormat & (~Constants.HDF_SORTDOWN)) | Constants.HDF_SORTUP;
            case SortDirection.Descending:
                return (columnHeaderFormat & (~Constants.HDF_SORTUP)) | Constants.HDF_SORTDOWN;
            default:
                return columnHeaderFormat & (~Constants.HDF_SORTUP) & (~Constants.HDF_SORTDOWN);
            }
        }

        private IntPtr GetHeaderHandle()
        {
            // LVM_GETHEADER returns the window handle of the ListView's header control.
            return Funcs.SendMessage(listView.Handle, (uint)WindowsMessages.LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);
        }

        private readonly ListView listView;
    }
}
