/*
 * Builds the request list for FNS ION document circulations. It defines ten columns, each bound to
 * a key from FnsIonReportsColumns, a header, a text delegate over the view descriptor and a search
 * strategy. These go to the base list together with a status image provider and the default column
 * layout. The base constructor gets CreateColumns as a delegate and calls it with its own column
 * factory. The two static formatters below turn the period and inspection fields into cell text.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.FnsIon;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation.IONReportDCPresentation
{
    internal class DCListFnsIonDCPresentation : DCListDCPresentation<IFnsIonDCViewDescriptor>
    {
        public DCListFnsIonDCPresentation() : base(new FnsIonStatusImageProvider(), CreateColumns, FnsIonReportsColumns.GetDefault())
        {
        }

        private static IList<IDCListColumn> CreateColumns(DCListColumnFactory<IFnsIonDCViewDescriptor> columnsFactory)
        {
            // Four columns (status, send date, period, receive date) pass a second delegate that
            // yields a typed value next to the text, and the others supply text only. Only the
            // status column searches with StartsWithGreedy; every other column uses Contains. The
            // service cell is "{id}-{description}", so id 3 with description "X" shows "3-X". The
            // keys and their order repeat FnsIonReportsColumns.GetDefault, so a key renamed on one
            // side must change on the other.
            return new IDCListColumn[]
                {
                    columnsFactory.CreateColumn(FnsIonReportsColumns.Status, "Статус", dc => dc.DCUIStatus.UserText, dc => dc.DCUIStatus, TextFindStrategy.StartsWithGreedy),
                    columnsFactory.CreateColumn(FnsIonReportsColumns.Service, "Услуга", dc => string.Format("{0}-{1}", dc.ServiceId, dc.ServiceDescription), TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(FnsIonReportsColumns.SendDateTime, "Дата отправки", SendTimeToLocalText, GetSendDateTimeToLocal, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(FnsIonReportsColumns.Period, "Период", FormatTimeInterval, dc => new TimeInterval(dc.BeginPeriod, dc.EndPeriod), TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(FnsIonReportsColumns.ReceiveDateTime, "Дата доставки", dc => DateTimeToText(dc.ReceiveDateTime), dc => GetDateTimeComparer(dc.ReceiveDateTime), TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(FnsIonReportsColumns.ResponseType, "Тип файла ответа", dc => dc.ResponseFormat, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(FnsIonReportsColumns.Inspection, "Инспекция", FormatInspection, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(FnsIonReportsColumns.OrgId, "ИНН-КПП", dc => TextHelper.Join("-", dc.RequestInn, dc.RequestKpp), TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(FnsIonReportsColumns.OrgTitle, "Название организации", dc => dc.OrganizationTitle, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(FnsIonReportsColumns.OperatorName, "ФИО оператора", dc => dc.OperatorName, TextFindStrategy.Contains),
                };
        }

        /// <summary>
        /// An invalid begin or end date blanks the whole cell instead of showing half an interval.
        /// Otherwise both dates print as dd.MM.yyyy joined by a hyphen.
        /// </summary>
        private static string FormatTimeInterval(IFnsIonDCViewDescriptor dc)
        {
            if (dc.BeginPeriod.IsInvalid() || dc.EndPeriod.IsInvalid())
            {
                return string.Empty;
            }
            return dc.BeginPeriod.ToString("dd.MM.yyyy") + "-" + dc.EndPeriod.ToString("dd.MM.yyyy");
        }

        /// <summary>
        /// When a territorial code is present, the cell reads "&lt;inspection&gt; →
        /// &lt;territorial&gt;", so codes 7701 and 7746 give "7701 → 7746". When it is null or
        /// empty, only the inspection code is shown.
        /// </summary>
        private static string FormatInspection(IFnsIonDCViewDescriptor dc)
        {
            if (!string.IsNullOrEmpty(dc.TerritorialInspCode))
            {
                return dc.InspectionCode + " → " + dc.TerritorialInspCode;
            }
            return dc.InspectionCode;
        }
    }
}
