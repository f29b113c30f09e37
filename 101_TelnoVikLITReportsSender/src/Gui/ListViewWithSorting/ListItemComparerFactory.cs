/*
 * Builds list-item comparers that all share one tie-breaker list held by the factory. Each
 * comparer keeps that same list, so selectors added later also apply to comparers created earlier.
 */
using System;
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting
{
    public class ListItemComparerFactory<T> : IListItemComparerFactory<T> where T : IComparable
    {
        public IListItemComparer<T> CreateDefault()
        {
            // The default sorts ascending by the items themselves, through an identity selector.
            return new ListItemComparer<T>(new DefaultComparer<T>(arg => arg), true, additionalCompares);
        }

        public IListItemComparer<T> Create(IComparer<T> innerComparer, bool ascending)
        {
            return new ListItemComparer<T>(innerComparer, ascending, additionalCompares);
        }

        public void AddAdditionalComparer(Func<T, IComparable> getValue)
        {
            additionalCompares.Add(getValue);
        }

        private readonly IList<Func<T, IComparable>> additionalCompares = new List<Func<T, IComparable>>();
    }
}
