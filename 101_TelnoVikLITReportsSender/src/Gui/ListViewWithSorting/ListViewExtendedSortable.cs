/*
 * Adds column management and sorting on top of ListViewExtended. The column definitions come from
 * ColumnsProvider, and the column layout, widths, visibility and sort order come from
 * ColumnsSettingsList, which RebuildColumns installs. ColumnsProvider must be set before columns
 * are built or menus are shown. A header click updates SortOrder in the settings, and SortItems
 * then builds a comparer through the comparer factory, moves the direction mark and hands the
 * comparer to OnSorted. The right-click menu switches between the caller's menu and a generated
 * column-visibility menu. Changes are reported through ColumnsSettingsChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;

namespace TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting
{
    public class ListViewExtendedSortable<TValue> : ListViewExtended where TValue : IComparable
    {
        /// <summary>
        /// The flag is true when only widths may have changed and the column set and order are as
        /// before. It is false when the columns were rebuilt. The empty default handler lets the
        /// event be raised without a null check.
        /// </summary>
        public event Action<ColumnsSettingsList, bool> ColumnsSettingsChanged = (columns, b) => {};
        private readonly MenuItem separatorMenuItem = new MenuItem("-");

        protected ListViewExtendedSortable()
        {
            ColumnClick += listView_ColumnClick;
            columnSettingsMenuItem = new MenuItem("Дополнительно...", ColumnSettingsMenuItem_Click);
            comparerFactory = new ListItemComparerFactory<TValue>();
            sortDirectionPainter = new ListViewSortDirectionMarksPainter(this);
        }

        public void ClickColumnSettingsMenuItem()
        {
            columnSettingsMenuItem.PerformClick();
        }

        public void ShowColumnSettingsMenuItem(bool visible)
        {
            separatorMenuItem.Visible = visible;
            columnSettingsMenuItem.Visible = visible;
        }

        public void AddAdditionalCompares(Func<TValue, IComparable> getValue)
        {
            comparerFactory.AddAdditionalComparer(getValue);
        }

        /// <summary>
        /// Copies the current on-screen widths into the matching settings. The image column and
        /// columns missing from the settings are skipped. It runs before any rebuild so that widths
        /// dragged by the user are not lost.
        /// </summary>
        public void SaveUIColumnHeaders()
        {
            foreach (ColumnHeader header in Columns)
            {
                if (header.Tag != null)
                {
                    ColumnSettings setting = ColumnsSettingsList[(string)header.Tag];
                    if (setting != null)
                        setting.Width = header.Width;
                }
            }

            ColumnsSettingsChanged(ColumnsSettingsList, true);
        }

        /// <summary>
        /// Replaces the settings, optionally empties the items, and recreates the headers with the
        /// image column first. Only visible settings that the provider knows get a header. Each
        /// shown column keeps its SortOrder only if it is the current sort column and is reset to
        /// None otherwise. BeginUpdate/EndUpdate suppress repainting, and the finally block ensures
        /// EndUpdate runs even on failure.
        /// </summary>
        public void RebuildColumns(ColumnsSettingsList columnsSettingsListNew, bool removeItems)
        {
            ColumnsSettingsList = columnsSettingsListNew;
            BeginUpdate();
            try
            {
                if (removeItems)
                    ClearItems();
                Columns.Clear();
                if (ShowImageColumn)
                    AddImageColumn(Columns);
                // The current sort column is picked before the loop as the first visible setting
                // with a sort order, so that a stale order on any other shown column is cleared.
                currentSortColumn = GetSortColumn(ColumnsSettingsList.Columns);
                foreach (var columnSetting in ColumnsSettingsList.Columns)
                {
                    if (columnSetting.Visible)
                    {
                        var columnUI = FindColumnUI(columnSetting);
                        if (columnUI != null)
                        {
                            var columnHeader = new ColumnHeader
                                {
                                    Tag = columnSetting.Name,
                                    Text = columnUI.Caption,
                                    Width = columnSetting.Width,
                                };
                            Columns.Add(columnHeader);
                            columnSetting.SortOrder = currentSortColumn != null && currentSortColumn.Name == columnSetting.Name ? currentSortColumn.SortOrder : SortOrder.None;
                        }
                    }
                }
                SortItems();
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Called after every sort change, including when only the default comparer applies.
        /// Derived lists override it to reorder their items.
        /// </summary>
        protected virtual void OnSorted(IComparer<TValue> comparer)
        {
        }

        /// <summary>
        /// Restores the caller's menu for the item area. Otherwise a freshly built column menu is
        /// shown, so its check marks always reflect the current visibility.
        /// </summary>
        protected override void SetContextMenuState(bool showMainContentMenu)
        {
            base.ContextMenu = showMainContentMenu ? contextMenu : GetColumnsContextMenu();
        }

        public ColumnsSettingsList ColumnsSettingsList { get; private set; }

        /// <summary>
        /// Remembers the assigned menu so that SetContextMenuState can switch back to it after
        /// showing the column menu.
        /// </summary>
        public override ContextMenu ContextMenu
        {
            set
            {
                base.ContextMenu = value;
                contextMenu = value;
            }
        }

        public IColumnsProvider<TValue> ColumnsProvider { get; set; }

        public bool ShowImageColumn { get; set; }

        private void ClearItems()
        {
            // A virtual list holds no items of its own (Mono refuses to clear them): it is emptied by its size.
            if (VirtualMode)
                VirtualListSize = 0;
            else
                Items.Clear();
        }

        /// <summary>
        /// Starts from the factory's default comparer. The sort column's comparer replaces it and
        /// sets the header mark only when that column exists in the provider and returns a
        /// comparer. The old mark is cleared first, so at most one header shows a direction.
        /// </summary>
        private void SortItems()
        {
            sortDirectionPainter.ClearSortDirectionMark(GetColumnHeader(currentSortColumn));
            currentSortColumn = GetSortColumn(ColumnsSettingsList.Columns);
            currentComparer = comparerFactory.CreateDefault();
            if (currentSortColumn != null)
            {
                bool isAscending = currentSortColumn.SortOrder == SortOrder.Ascending;
                var sortColumnUI = FindColumnUI(currentSortColumn.Name);
                var comparer = sortColumnUI == null ? null : sortColumnUI.CreateComparer(isAscending);
                if (comparer != null)
                {
                    currentComparer = comparerFactory.Create(comparer, isAscending);
                    var header = GetColumnHeader(currentSortColumn);
                    sortDirectionPainter.SetSortDirectionMark(header, isAscending);
                }
            }
            OnSorted(currentComparer);
        }

        /// <summary>
        /// Hidden columns are ignored, so a sort order saved on a hidden column has no effect.
        /// </summary>
        private ColumnSettings GetSortColumn(IEnumerable<ColumnSettings> columnsSettings)
        {
            return columnsSettings.FirstOrDefault(col => col.Visible && col.SortOrder != SortOrder.None);
        }

        /// <summary>
        /// Widths are saved first so the dialog starts from what is on screen. If the dialog keeps
        /// the column order, only header widths are updated. Otherwise the columns are rebuilt
        /// while the items are kept.
        /// </summary>
        private void ColumnSettingsMenuItem_Click(object sender, EventArgs eventArgs)
        {
            SaveUIColumnHeaders();
            var dlg = new ColumnSettingsDialog(ColumnsSettingsList.Columns, ColumnsProvider.ColumnsDefault, FindColumnCaption);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                var columns = dlg.Columns;
                var isOrderSaved = ColumnsSettingsList.EqualsByOrder(columns);
                ColumnsSettingsList.Init(columns);
                if (isOrderSaved)
                    RebuildColumnsWidth();
                else
                    RebuildColumns(ColumnsSettingsList, false);
                ColumnsSettingsChanged(ColumnsSettingsList, isOrderSaved);
            }
        }

        [CanBeNull]
        private ColumnHeader GetColumnHeader([CanBeNull] ColumnSettings column)
        {
            if (column == null) return null;
            return Columns.Cast<ColumnHeader>().FirstOrDefault(header => (string)header.Tag == column.Name);
        }

        private void listView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            Sort(Columns[e.Column]);
        }

        /// <summary>
        /// Headers without a string Tag, such as the image column, cannot be sorted. Clicking a new
        /// column resets the previous one to None and sorts the new one ascending. Clicking the
        /// same column again flips the direction that the current comparer reports. For example,
        /// org ascending becomes org descending.
        /// </summary>
        private void Sort(ColumnHeader columnHeader)
        {
            if (!(columnHeader.Tag is string))
                return;
            string previousColumnName = currentSortColumn == null ? null : currentSortColumn.Name;
            string currentColumnName = (string)columnHeader.Tag;
            var selectedHeader = ColumnsSettingsList[currentColumnName];
            if (previousColumnName != currentColumnName)
            {
                if (previousColumnName != null && ColumnsSettingsList[previousColumnName] != null)
                    ColumnsSettingsList[previousColumnName].SortOrder = SortOrder.None;
                selectedHeader.SortOrder = SortOrder.Ascending;
            }
            else if (currentComparer != null)
                selectedHeader.SortOrder = currentComparer.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            SortItems();
        }

        /// <summary>
        /// The null Tag keeps this 42-pixel column out of sorting, width saving and settings
        /// lookups.
        /// </summary>
        private void AddImageColumn(ListView.ColumnHeaderCollection columns)
        {
            var header = new ColumnHeader
                {
                    Text = "",
                    Width = 42,
                    Tag = null
                };
            columns.Insert(0, header);
        }

        private void RebuildColumnsWidth()
        {
            foreach (ColumnHeader header in Columns)
            {
                if (header.Tag != null)
                {
                    ColumnSettings setting = ColumnsSettingsList[(string)header.Tag];
                    if (setting != null)
                        header.Width = setting.Width;
                }
            }
        }

        /// <summary>
        /// A new menu is built on every call. The shared separator and settings items are appended
        /// last, so ShowColumnSettingsMenuItem affects every menu built here.
        /// </summary>
        private ContextMenu GetColumnsContextMenu()
        {
            var contextMenu = new ContextMenu();
            foreach (var column in ColumnsSettingsList.Columns)
            {
                // Settings with no provider column get no menu item, since FindColumnUI then
                // returns null.
                var columnUI = FindColumnUI(column);
                if (columnUI == null)
                    continue;
                var item = new MenuItem(columnUI.Caption, ColumnMenuItem_Clicked);
                item.Tag = column.Name;
                item.Checked = column.Visible;
                contextMenu.MenuItems.Add(item);
            }

            contextMenu.MenuItems.Add(separatorMenuItem);
            contextMenu.MenuItems.Add(columnSettingsMenuItem);
            return contextMenu;
        }

        private IColumn<TValue> FindColumnUI(ColumnSettings column)
        {
            return FindColumnUI(column.Name);
        }

        private string FindColumnCaption(string columnName)
        {
            var column = FindColumnUI(columnName);
            if (column == null)
                return "";
            return column.Caption;
        }

        private IColumn<TValue> FindColumnUI(string columnName)
        {
            IColumn<TValue> result;
            ColumnsProvider.Columns.TryGetValue(columnName, out result);
            return result;
        }

        /// <summary>
        /// Saves the widths, then toggles the check mark and copies it into the column's
        /// visibility. The columns are then rebuilt with the items kept, and the event reports
        /// false because the column set has changed.
        /// </summary>
        private void ColumnMenuItem_Clicked(object sender, EventArgs eventArgs)
        {
            SaveUIColumnHeaders();
            var item = (MenuItem)sender;
            item.Checked = !item.Checked;
            var column = ColumnsSettingsList[(string)item.Tag];
            if (column != null)
            {
                column.Visible = item.Checked;
                RebuildColumns(ColumnsSettingsList, false);
                ColumnsSettingsChanged(ColumnsSettingsList, false);
            }
        }

        private readonly MenuItem columnSettingsMenuItem;
        private readonly IListItemComparerFactory<TValue> comparerFactory;
        private ColumnSettings currentSortColumn;
        private IListItemComparer<TValue> currentComparer;
        private ContextMenu contextMenu;
        private readonly ListViewSortDirectionMarksPainter sortDirectionPainter;
    }
}
