/*
 * ListView that inserts new items at the top, replaces its contents in one batch and picks a
 * removal strategy by list size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    public class ListViewExtendedStandart : ListViewExtended
    {

        public void Remove(ICollection<ListViewItem> itemsToRemove)
        {
            BeginUpdate();
            try
            {
                // Small lists, or removals no larger than the square root of the count, go item by
                // item; with 10000 items, removing 100 goes one by one and removing 101 rebuilds
                // the list from the kept items.
                if (Items.Count <= 1000 || itemsToRemove.Count <= Math.Sqrt(Items.Count))
                {
                    foreach (var item in itemsToRemove)
                    {
                        item.Selected = false;
                        item.Remove();
                    }
                    return;
                }

                var notRemovedItems = new List<ListViewItem>();
                foreach (ListViewItem item in Items)
                {
                    if (!itemsToRemove.Contains(item))
                        notRemovedItems.Add(item);
                }
                Items.Clear();
                Items.AddRange(notRemovedItems.ToArray());
            }
            finally 
            {
                 EndUpdate();
            }
        }

        public void Add(ListViewItem item)
        {
            Items.Insert(0, item);
        }

        /// <summary>
        /// Focuses the control, replaces all items inside one update batch, then focuses the first
        /// item if there is one.
        /// </summary>
        public void Init(params ListViewItem[] items)
        {
            Select();
            Focus();
            BeginUpdate();
            try
            {
                Items.Clear();
                Items.AddRange(items);
            }
            finally
            {
                EndUpdate();
            }
            Refresh();
            if (Items.Count > 0)
                FocusItem(Items[0]);
        }

    }
}
