/*
 * Orders two items with an inner comparer, breaks ties with an ordered list of value selectors,
 * and flips the sign for descending order, so the tie-breakers are reversed together with the main
 * key.
 */
using System;
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting
{
    public class ListItemComparer<T> : IListItemComparer<T>
    {
        public ListItemComparer([NotNull] IComparer<T> innerComparer, bool ascending, IList<Func<T, IComparable>> additionalCompares)
        {
            if (innerComparer == null)
                throw new ArgumentNullException();
            comparer = innerComparer;
            this.ascending = ascending;
            this.additionalCompares = additionalCompares;
        }

        /// <summary>
        /// Selectors run in list order and the first nonzero result wins. For example, a tie whose
        /// first selector gives 3 and 5 yields -1, or 1 when descending.
        /// </summary>
        public int Compare(T x, T y)
        {
            var compaireResult = comparer.Compare(x, y);
            if (compaireResult == 0)
            {
                foreach (var getValue in additionalCompares)
                {
                    var valueX = getValue(x);
                    var valueY = getValue(y);
                    compaireResult = valueX.CompareTo(valueY);
                    if (compaireResult != 0)
                        break;
                }
            }
            return ascending ? compaireResult : -compaireResult;
        }

        public bool Ascending { get { return ascending; } }

        private readonly IComparer<T> comparer;
        private readonly bool ascending;
        private readonly IList<Func<T, IComparable>> additionalCompares;
    }
}
