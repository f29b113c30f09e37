/*
 * Describes a list column over items of type T: per-item text and color, a direction-aware
 * comparer, and a text-search strategy.
 */
using System.Collections.Generic;
using System.Drawing;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;

namespace TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting
{
    public interface IColumn<T>
    {
        string GetText(T obj);
        Color GetColor(T obj);

        IComparer<T> CreateComparer(bool isAscending);

        string Name { get; }
        string Caption { get; }
        TextFindStrategy FindStrategy { get; }
    }
}
