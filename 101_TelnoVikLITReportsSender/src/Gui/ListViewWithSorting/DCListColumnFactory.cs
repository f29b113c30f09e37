using System;
using System.Collections.Generic;
using System.Drawing;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting
{
    /// <summary>
    /// Makes the columns of the list of one kind of docflow, whose descriptors are TDCViewDescriptor. A column sorts
    /// by the value it is given for sorting (its text when none), and searching matches its text by the strategy given
    /// (the text anywhere when none). Archived docflows show grey.
    /// </summary>
    public class DCListColumnFactory<TDCViewDescriptor> where TDCViewDescriptor : IDCViewDescriptor
    {
        public IDCListColumn CreateColumn(string name, string caption, Func<TDCViewDescriptor, string> getText)
        {
            return CreateColumn(name, caption, getText, dc => getText(dc), TextFindStrategy.Contains);
        }

        public IDCListColumn CreateColumn(string name, string caption, Func<TDCViewDescriptor, string> getText, TextFindStrategy findStrategy)
        {
            return CreateColumn(name, caption, getText, dc => getText(dc), findStrategy);
        }

        public IDCListColumn CreateColumn(string name, string caption, Func<TDCViewDescriptor, string> getText, Func<TDCViewDescriptor, IComparable> getSortValue)
        {
            return CreateColumn(name, caption, getText, getSortValue, TextFindStrategy.Contains);
        }

        public IDCListColumn CreateColumn(string name, string caption, Func<TDCViewDescriptor, string> getText, Func<TDCViewDescriptor, IComparable> getSortValue,
                                          TextFindStrategy findStrategy)
        {
            return new DCListColumn(name, caption, getText, getSortValue, findStrategy);
        }

        private class DCListColumn : IDCListColumn
        {
            public DCListColumn(string name, string caption, Func<TDCViewDescriptor, string> getText, Func<TDCViewDescriptor, IComparable> getSortValue,
                                TextFindStrategy findStrategy)
            {
                Name = name ?? throw new ArgumentNullException(nameof(name));
                Caption = caption;
                this.getText = getText ?? throw new ArgumentNullException(nameof(getText));
                this.getSortValue = getSortValue ?? throw new ArgumentNullException(nameof(getSortValue));
                FindStrategy = findStrategy;
            }

            public string GetText(IDCViewDescriptor dc)
            {
                return getText((TDCViewDescriptor)dc) ?? string.Empty;
            }

            public Color GetColor(IDCViewDescriptor dc)
            {
                return dc.IsArchived ? SystemColors.GrayText : Color.Empty;
            }

            /// <summary>The list turns the order for either direction (as the other lists' columns, whose comparers ignore it).</summary>
            public IComparer<IDCViewDescriptor> CreateComparer(bool isAscending)
            {
                return new SortValueComparer(getSortValue);
            }

            public string Name { get; }
            public string Caption { get; }
            public TextFindStrategy FindStrategy { get; }

            private readonly Func<TDCViewDescriptor, string> getText;
            private readonly Func<TDCViewDescriptor, IComparable> getSortValue;
        }

        /// <summary>Compares by the sort values; a docflow without one comes first.</summary>
        private class SortValueComparer : IComparer<IDCViewDescriptor>
        {
            public SortValueComparer(Func<TDCViewDescriptor, IComparable> getSortValue)
            {
                this.getSortValue = getSortValue;
            }

            public int Compare(IDCViewDescriptor x, IDCViewDescriptor y)
            {
                var valueX = getSortValue((TDCViewDescriptor)x);
                var valueY = getSortValue((TDCViewDescriptor)y);
                if (valueX == null)
                    return valueY == null ? 0 : -1;
                return valueY == null ? 1 : valueX.CompareTo(valueY);
            }

            private readonly Func<TDCViewDescriptor, IComparable> getSortValue;
        }
    }
}
