/*
 * Shows a keyed item list in a virtual-mode ListView whose rows come from an IListWithKey model,
 * with VirtualListSize kept equal to the model's Count. Selection is tracked by key. Add, update,
 * remove and sort each run through UpdateListWithSavingSelection, which saves the selected keys,
 * applies the change, resizes the list and selects the same keys at their new indexes.
 * Selection-changed notifications are passed on only when the ordered list of selected keys
 * differs from the last one seen. Hovered rows are invalidated once each, and that record is reset
 * after every model update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using log4net;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.KELite.Tools.InformationAttributes;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    public class ListViewExtendedVirtual<TKey, TValue> : ListViewExtendedSortable<TValue> where TValue : IComparable
    {
        private static readonly ILog log = LogManager.GetLogger("");
        /// <summary>
        /// Keys selected at the last OnSelectionChanged, used to suppress repeated notifications.
        /// </summary>
        private readonly List<TKey> selectedKeysLast = new List<TKey>();
        /// <summary>
        /// Indexes already invalidated on hover; cleared after each model update, since indexes may
        /// shift.
        /// </summary>
        private readonly List<int> invalidatedItems = new List<int>();

        IListWithKey<TKey, TValue> itemsModel;

        public ListViewExtendedVirtual(Func<TValue, TKey> getKey)
            : this()
        {
            itemsModel = new ListWithKey<TKey, TValue>(getKey);
        }

        /// <summary>
        /// Leaves itemsModel null, so InitItemsModel must be called before any member that reads
        /// the model.
        /// </summary>
        [OnlyForDesigner]
        public ListViewExtendedVirtual()
        {
            VirtualMode = true;
        }

        public void InitItemsModel(Func<TValue, TKey> getKey)
        {
            InitItemsModel(new ListWithKey<TKey, TValue>(getKey));
        }

        public void InitItemsModel(IListWithKey<TKey, TValue> anItemsModel)
        {
            itemsModel = anItemsModel;
            AdjustItemsCount();
        }

        /// <summary>
        /// Replaces all items, clears the selection memory and raises the base notification
        /// directly, so listeners hear of it even if the selected keys look unchanged.
        /// </summary>
        public void SetItems(IEnumerable<TValue> items)
        {
            itemsModel.Clear();
            itemsModel.AddRange(items);
            AdjustItemsCount();
            Invalidate();
            selectedKeysLast.Clear();
            base.OnSelectionChanged();
        }

        public void SelectFirstItem()
        {
            if (itemsModel.Count > 0)
            {
                Select(new [] {0});
            }
        }

        public void SelectAll()
        {
            var indexes = itemsModel.Select((descriptor, i) => i);
            Select(indexes);
        }

        /// <summary>
        /// Clears the selection and sets the virtual size to zero so the control requests no rows;
        /// the model keeps its items until the next AdjustItemsCount restores the size.
        /// </summary>
        public void PreventVirtualItemsRedraw()
        {
            ResetSelection();
            VirtualListSize = 0;
        }

        public void ResetSelection()
        {
            SelectedIndices.Clear();
        }

        public void RedrawItem(int index)
        {
            // Indexes at or past the virtual size are logged and not redrawn.
            if(index >= VirtualListSize)
            {
                log.Error("Недопустимая попытка отрисовки элемента listview в списке " + GetType());
                return;
            }
            RedrawItems(index, index, true);
        }

        public void Select([NotNull] IEnumerable<TKey> keysToSelect)
        {
            // Scrolls to the first index the model returns for the keys, if any.
            var indexes = itemsModel.GetIndexes(keysToSelect).ToArray();
            Select(indexes);
            if (indexes.Any())
            {
                var firstIndex = indexes.First();
                EnsureVisible(firstIndex);
            }
        }

        public void Add(IEnumerable<TValue> items)
        {
            UpdateListWithSavingSelection(() => itemsModel.AddRange(items));
        }

        public void Update(IEnumerable<TValue> items)
        {
            // Each item is added to or replaced in the model, and its row is redrawn at the index
            // the model reports.
            UpdateListWithSavingSelection(() => items.ForEach(item =>
                                                                  {
                                                                      var index = itemsModel.AddOrUpdateItem(item);
                                                                      RedrawItem(index);
                                                                  }));
        }

        public void Remove(ICollection<TValue> items)
        {
            // Removed items are deselected first, so the keys saved by
            // UpdateListWithSavingSelection do not include them.
            Deselect(itemsModel.GetIndexes(items));
            UpdateListWithSavingSelection(() => items.ForEach(item => itemsModel.RemoveItem(item)));
        }

        public IEnumerable<int> SelectedItemsIndexes => SelectedIndices.Cast<int>();
        public IListWithKey<TKey, TValue> ItemsModel => itemsModel;

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var item = GetItemAt(e.X, e.Y);
            if(item != null)
            {
                InvalidateItemFirstTime(item);
            }
        }

        protected override void OnSorted(IComparer<TValue> comparer)
        {
            base.OnSorted(comparer);
            // The model is resorted with the new comparer, and the selected rows follow their keys
            // to their new positions.
            itemsModel.ItemsComparer = comparer;
            UpdateListWithSavingSelection(() => itemsModel.Sort());
        }

        protected override void OnSelectionChanged()
        {
            var selectedItemsKeys = GetSelectedItemsKeys();

            // Order-sensitive: keys come in selected-index order, so the same keys in another
            // order count as a change.
            if(!selectedItemsKeys.SequenceEqual(selectedKeysLast))
                base.OnSelectionChanged();

            selectedKeysLast.Clear();
            selectedKeysLast.AddRange(selectedItemsKeys);
        }

        private void InvalidateItemFirstTime(ListViewItem item)
        {
            if(!invalidatedItems.Contains(item.Index))
            {
                Invalidate(item.Bounds);
                invalidatedItems.Add(item.Index);
            }
        }

        private void UpdateListWithSavingSelection(Action updateAction)
        {
            // Keys are taken before the change because indexes become stale once the model is
            // edited.
            var selectedItemsKeys = new HashSet<TKey>(GetSelectedItemsKeys());
            BeginUpdate();
            try
            {
                updateAction();
                // Resizing inside the batch makes VirtualListSize match the model before EndUpdate
                // repaints.
                AdjustItemsCount();
            }finally 
            {
                EndUpdate();
            }
            Select(selectedItemsKeys);
            invalidatedItems.Clear();
        }

        private void AdjustItemsCount()
        {
            VirtualListSize = itemsModel.Count;
        }

        private void Select([NotNull]IEnumerable<int> indexes)
        {
            // Replaces the selection rather than extending it.
            ResetSelection();
            indexes.ForEach(index => SelectedIndices.Add(index));
        }

        private void Deselect([NotNull] IEnumerable<int> indexes)
        {
            indexes.ForEach(index => SelectedIndices.Remove(index));
        }

        private IList<TKey> GetSelectedItemsKeys()
        {
            // Maps each selected index to its key through the model, in index order.
            return SelectedIndices.Cast<int>().Select(index => itemsModel.GetKey(index)).ToList();
        }
    }
}
