/*
 * Defines the list columns for FNS report circulations and hands them, together with a status
 * image provider and a default column set, to the generic DC list presentation. Each column pairs
 * a key, a header, a text selector and a search strategy, and some also supply a typed value. The
 * inspection-code column has its own formatting rule that depends on the KND value and the UI
 * status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.Gui.PeriodDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.FnsReport;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation.MNSReportDCPresentation
{
    internal class DCListMnsReportDCPresentation : DCListDCPresentation<IFnsReportDCViewDescriptor>
    {
        /// <summary>
        /// CreateColumns is passed as a delegate, so the base decides when to invoke it with its
        /// column factory.
        /// </summary>
        public DCListMnsReportDCPresentation()
            : base(new MNSStatusImageProvider(), CreateColumns, MnsReportsColumns.GetDefault())
        {
        }

        private static IList<IDCListColumn> CreateColumns(
            DCListColumnFactory<IFnsReportDCViewDescriptor> columnsFactory)
        {
            // Columns given an extra selector (status, send time, period) carry a typed value
            // besides their text. For example, the period column shows PeriodDescription's text
            // while holding a TimeInterval from BeginPeriod to EndPeriod.
            return new IDCListColumn[]
                {
                    columnsFactory.CreateColumn(
                        "reportStatus",
                        "Статус",
                        dc => dc.DCUIStatus.UserText,
                        dc => dc.DCUIStatus,
                        TextFindStrategy.StartsWithGreedy),
                    columnsFactory.CreateColumn(
                        "reportFormName",
                        "Имя формы",
                        dc => dc.FormName,
                        TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(
                        "reportSendTime",
                        "Дата отправки",
                        SendTimeToText,
                        GetSendDateTime,
                        TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(
                        "reportReportingPeriodStart",
                        "Отчетный период",
                        dc => PeriodDescription.GetDescription(new KELiteDatePeriod {Begin = dc.BeginPeriod, End = dc.EndPeriod}),
                        dc => new TimeInterval(dc.BeginPeriod, dc.EndPeriod),
                        TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(
                        "reportIdPol",
                        "Код КО",
                        dc => IdPolToText(dc),
                        TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(
                        "reportInnKpp",
                        "ИНН-КПП",
                        dc => TextHelper.Join("-", dc.ReportInn, dc.ReportKpp),
                        TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(
                        "reportKND",
                        "КНД",
                        dc => dc.KND.GetStringSafely(),
                        TextFindStrategy.StartsWith),
                    columnsFactory.CreateColumn(
                        "reportPrizVidDok",
                        "Вид документа",
                        dc => dc.PrizVidDok.GetStringSafely(),
                        TextFindStrategy.StartsWith),
                    columnsFactory.CreateColumn("reportFullName", "Название организации", dc => dc.ReportFullName.GetStringSafely(), TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(
                        "reportPrintStatus",
                        "Печатная форма",
                        dc => PrintedFormColumnDescriptor.FindPrintStatus(dc.PrintStatus),
                        TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(
                        "operatorName",
                        "ФИО оператора",
                        dc => dc.OperatorName,
                        TextFindStrategy.Contains),
                };
        }

        /// <summary>
        /// Normally shows the inspection code, followed by " → " and the territorial code when one
        /// is set, so "1234" and "5678" give "1234 → 5678". For an Is2Ndfl report whose status is
        /// in NotSentService, only the territorial code is shown ("5678"). If the territorial code
        /// is empty, the result falls back to the plain inspection code in either branch.
        /// </summary>
        [NotNull]
        private static string IdPolToText(IFnsReportDCViewDescriptor dc)
        {
            var dcStatus = dc.DCUIStatus;
            var code = dc.InspectionCode;
            var realCode = dc.TerritorialInspCode;
            if (Is2Ndfl(dc) && CommonDCUIStatuses.NotSentService.Contains(dcStatus))
            {
                if (!String.IsNullOrEmpty(realCode))
                    return realCode;

                return code;
            }

            if (!String.IsNullOrEmpty(realCode))
                return code + " → " + realCode;
            return code;
        }

        /// <summary>
        /// True only when KND exactly equals the literal; a null KND yields false instead of
        /// throwing.
        /// </summary>
        private static bool Is2Ndfl([NotNull] IFnsReportDCViewDescriptor dc)
        {
            return dc.KND == "1151078";
        }
    }
}
