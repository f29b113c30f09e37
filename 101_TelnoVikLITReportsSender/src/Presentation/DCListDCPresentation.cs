/*
 * Adapts one concrete view-descriptor type to the untyped circulation list. The constructor builds
 * the column set once from a factory callback, Accept tells callers whether a descriptor belongs
 * here, and the typed tooltip hook is reached through a cast. Static helpers turn send times into
 * sortable values and display text. They use DateTime.MaxValue to mean "not sent", which sorts
 * after every real time and renders as an empty string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Tools.Formats;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    public abstract class DCListDCPresentation<TDCViewDescriptor> : IDCListDCPresentation, IColumnsProvider<IDCViewDescriptor>
        where TDCViewDescriptor : IDCViewDescriptor
    {
        protected DCListDCPresentation(ImageProvider imageProvider, Func<DCListColumnFactory<TDCViewDescriptor>, IList<IDCListColumn>> createColumns, ColumnSettings[] columnsDefault)
        {
            this.imageProvider = imageProvider;
            this.columnsDefault = columnsDefault;
            // The callback gets a fresh factory typed to TDCViewDescriptor, and the column names
            // it returns become dictionary keys. ToDictionary throws ArgumentException if two
            // columns share a name.
            var columnList = createColumns(new DCListColumnFactory<TDCViewDescriptor>());
            columns = columnList.ToDictionary(column => column.Name, column => (IColumn<IDCViewDescriptor>)column);
        }

        public Dictionary<string, IColumn<IDCViewDescriptor>> Columns { get { return columns; } }

        public IEnumerable<ColumnSettings> ColumnsDefault { get { return columnsDefault; } }

        public bool Accept(IDCViewDescriptor dc)
        {
            return dc is TDCViewDescriptor;
        }

        [NotNull]
        public Image GetImage([NotNull] DCUIStatus dCUIStatus)
        {
            return imageProvider.GetImage(dCUIStatus);
        }

        [NotNull]
        public string GetToolTipText([NotNull] IDCViewDescriptor dc, [NotNull] ColumnHeader columnHeader)
        {
            // Callers should check Accept first, because a descriptor of another type makes this
            // cast throw InvalidCastException.
            return GetToolTipText((TDCViewDescriptor)dc, columnHeader);
        }

        /// <summary>
        /// By default no column has a tooltip; subclasses override this for each column header.
        /// </summary>
        protected virtual string GetToolTipText([NotNull] TDCViewDescriptor dc, [NotNull] ColumnHeader columnHeader)
        {
            return string.Empty;
        }

        [NotNull]
        protected static IComparable GetSendDateTimeToLocal(IDCViewDescriptor dc)
        {
            return GetSendDateTimeInternal(dc, true);
        }

        [NotNull]
        protected static IComparable GetSendDateTime(IDCViewDescriptor dc)
        {
            return GetSendDateTimeInternal(dc, false);
        }

        [NotNull]
        protected static string SendTimeToLocalText(IDCViewDescriptor dc)
        {
            return DateTimeToText(GetSendDateTimeInternal(dc, true));
        }

        [NotNull]
        protected static string SendTimeToText(IDCViewDescriptor dc)
        {
            return DateTimeToText(GetSendDateTimeInternal(dc, false));
        }

        [NotNull]
        protected static IComparable GetDateTimeComparer(DateTime? dateTime)
        {
            // A missing time becomes DateTime.MaxValue, so such rows sort after every dated row in
            // ascending order.
            return dateTime ?? DateTime.MaxValue;
        }

        [NotNull]
        protected static string DateTimeToText(DateTime? dateTime)
        {
            // MaxValue counts as no value here. A descriptor with a null SendTime goes through
            // GetSendDateTimeInternal, becomes MaxValue and prints as an empty cell.
            if (!dateTime.HasValue || dateTime == DateTime.MaxValue)
                return string.Empty;
            return DateTimeFormats.ToString(dateTime.Value, "dd.MM.yyyy HH:mm:ss");
        }

        private static DateTime GetSendDateTimeInternal(IDCViewDescriptor dc, bool convertToLocal)
        {
            if (!dc.SendTime.HasValue)
                return DateTime.MaxValue;
            if (!convertToLocal)
                return dc.SendTime.Value;
            // ToLocalTime treats a value of Unspecified kind as UTC and leaves Local values
            // unchanged. The MaxValue case never gets here because of the early return.
            return dc.SendTime.Value.ToLocalTime();
        }

        [NotNull]
        private readonly ImageProvider imageProvider;

        [NotNull]
        private readonly Dictionary<string, IColumn<IDCViewDescriptor>> columns;

        [NotNull]
        private readonly ColumnSettings[] columnsDefault;
    }
}
