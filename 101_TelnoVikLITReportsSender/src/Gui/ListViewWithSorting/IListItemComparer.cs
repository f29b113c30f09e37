/*
 * A comparer over T that also reports whether it sorts ascending.
 */
using System.Collections.Generic;

namespace TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting
{
    public interface IListItemComparer<T> : IComparer<T>
    {
        bool Ascending { get; }
    }
}
