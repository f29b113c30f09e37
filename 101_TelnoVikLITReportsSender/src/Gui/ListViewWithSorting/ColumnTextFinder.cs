/*
 * Supplies the text-matching strategy for a sortable column: the column's FindStrategy when a
 * column is given, and Contains when the column is null or the default factory is used.
 */
using System;

namespace TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting
{
    public class ColumnTextFinder<TValue> : TextFinder where TValue : IComparable
    {
        public ColumnTextFinder(IColumn<TValue> column)
            : base(column == null ? defaultFindStrategy : column.FindStrategy)
        {
            
        }
        private const TextFindStrategy defaultFindStrategy = TextFindStrategy.Contains;

        public static ColumnTextFinder<TValue> CreateDefaultColumnTextFinder()
        {
            return new ColumnTextFinder<TValue>();
        }

        private ColumnTextFinder() : base(defaultFindStrategy)
        {
        }
    }
}
