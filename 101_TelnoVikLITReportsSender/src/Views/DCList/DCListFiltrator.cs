/*
 * Yields the DC descriptors whose visible column texts match every non-empty filter string.
 * Visible columns are those whose name has a ColumnSettings entry marked visible, and each gets
 * its own ColumnTextFinder. Items are produced lazily, as the caller enumerates.
 */
using System.Collections.Generic;
using System.Linq;

using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;

namespace TelnoVik.LIT.ReportsSender.Views.DCList
{
    internal class DCListFiltrator
    {
        private readonly Dictionary<string, IColumn<IDCViewDescriptor>> columnsDescriptors;
        private readonly IList<ColumnSettings> columnSettingsList;

        public DCListFiltrator(Dictionary<string, IColumn<IDCViewDescriptor>> columnsDescriptors, IList<ColumnSettings> columnSettingsList)
        {
            this.columnsDescriptors = columnsDescriptors;
            this.columnSettingsList = columnSettingsList;
        }

        public IEnumerable<IDCViewDescriptor> Filter(IEnumerable<IDCViewDescriptor> items, string[] filterStrings)
        {
            var columnsVisible = columnsDescriptors.Values.Where(column => columnSettingsList.FirstOrDefault(columnSetting => columnSetting.Name == column.Name && columnSetting.Visible) != null).ToList();
            var columnsTextFinders = columnsVisible.ToDictionary(c => c, c => new ColumnTextFinder<IDCViewDescriptor>(c));
            // With no non-empty strings left, All is true and every item passes; for example
            // ["abc", ""] keeps an item when some visible column's finder result contains "abc".
            string[] actualFilterStrings = filterStrings.Where(s => !string.IsNullOrEmpty(s)).ToArray();
            foreach (IDCViewDescriptor item in items)
            {
                // The finders receive the full array, empties included, and this lazy query runs
                // again for each filter string checked; with no visible columns, any non-empty
                // filter rejects the item.
                IEnumerable<IList<string>> matchingStrings =
                    columnsVisible.Select(column => columnsTextFinders[column].FindMatchingStrings(column.GetText(item), filterStrings));
                if (actualFilterStrings.All(filterString => matchingStrings.Any(findResult => findResult.Contains(filterString))))
                    yield return item;
            }
        }
    }
}
