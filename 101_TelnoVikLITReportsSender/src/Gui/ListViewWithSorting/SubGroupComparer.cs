/*
 * Puts items matching a predicate into a separate group: they sort after all others when ascending
 * and before them when descending. Items in the same group fall back to the base comparer.
 */
using System;
using System.Collections.Generic;

namespace TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting
{
    public class SubGroupComparer<T> : IComparer<T>
    {
        private readonly bool isAscending;
        private readonly Predicate<T> subgroupCondition;
        private readonly IComparer<T> baseComparer;
        public SubGroupComparer(IComparer<T> baseComparer, bool isAscending, Predicate<T> subgroupCondition)
        {
            this.isAscending = isAscending;
            this.subgroupCondition = subgroupCondition;
            this.baseComparer = baseComparer;
        }

        public int Compare(T x, T y)
        {
            var xIsRemoved = subgroupCondition(x);
            var yIsRemoved = subgroupCondition(y);

            // If a caller negates results for descending order, as ListItemComparer does, the
            // matching group stays last in both directions.
            if (xIsRemoved != yIsRemoved)
            {
                if (xIsRemoved == isAscending)
                    return 1;
                return -1;
            }
            return baseComparer.Compare(x, y);
        }
    }
}
