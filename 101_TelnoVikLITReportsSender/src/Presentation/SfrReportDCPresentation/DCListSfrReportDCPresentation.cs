/*
 * Defines the SFR report list. The constructor gives the base class the status image provider, the
 * CreateColumns builder and the default column settings. CreateColumns builds one column per key
 * in SfrReportColumns, each with a header, a text getter, sometimes a second typed value, and
 * Contains text search. The reporting period column uses GetPeriod for its text and
 * GetTimeInterval for its value, and both read BeginPeriod and EndPeriod.
 */
using System;
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.SfrReport;
using TelnoVik.LIT.KELite.Core.Gui.PeriodDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Sfr;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation.SfrReportDCPresentation
{
    internal class DCListSfrReportDCPresentation : DCListDCPresentation<ISfrReportDCViewDescriptor>
    {
        public DCListSfrReportDCPresentation()
            : base(new SfrReportStatusImageProvider(), CreateColumns, SfrReportColumns.GetDefault())
        {
        }

        /// <summary>
        /// The base class supplies the factory when it calls this builder. The array holds the same
        /// eleven keys, in the same order, as SfrReportColumns.GetDefault, so a column added or
        /// removed here should be changed there too. The correction type text comes from
        /// CorrectionTypeColumnDescriptor, which throws on an unknown code.
        /// </summary>
        private static IList<IDCListColumn> CreateColumns(DCListColumnFactory<ISfrReportDCViewDescriptor> columnsFactory)
        {
            return new IDCListColumn[]
                {
                    columnsFactory.CreateColumn(SfrReportColumns.Status, "Статус", dc => dc.DCUIStatus.UserText, dc => dc.DCUIStatus, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(SfrReportColumns.FormName, "Имя формы", dc => dc.FormName, dc => dc.FormName, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(SfrReportColumns.CalculatingPeriod, "Отчетный период", dc => PeriodDescription.GetDescription(GetPeriod(dc)), dc => GetTimeInterval(dc), TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(SfrReportColumns.CorrectionType, "Тип формы", dc => CorrectionTypeColumnDescriptor.FindCorrectionTypeFor(dc.CorrectionType), TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(SfrReportColumns.SendTime, "Дата отправки", SendTimeToLocalText, GetSendDateTimeToLocal, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(SfrReportColumns.UpfrCode, "Код КО", dc => dc.InspectionCode, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(SfrReportColumns.OrganizationTitle, "Название организации", dc => dc.OrganizationTitle, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(SfrReportColumns.InnKpp, "ИНН-КПП", dc => TextHelper.Join("-", dc.OrganizationInn, dc.OrganizationKpp), TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(SfrReportColumns.RegNumber, "Рег.номер", dc => dc.SfrRegistrationNumber.GetStringSafely(), TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(SfrReportColumns.PrintStatus, "Печатная форма", dc => PrintedFormColumnDescriptor.FindPrintStatus(dc.PrintStatus), TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(SfrReportColumns.OperatorName, "ФИО оператора", dc => dc.OperatorName, TextFindStrategy.Contains),
                };
        }

        /// <summary>
        /// If either period bound is missing, the column value is TimeInterval.MaxInterval. For
        /// example, a report with BeginPeriod set and EndPeriod null gets MaxInterval rather than a
        /// half-open interval.
        /// </summary>
        private static TimeInterval GetTimeInterval(ISfrReportDCViewDescriptor dc)
        {
            var period = GetPeriod(dc);
            if(period == null)
                return TimeInterval.MaxInterval;
            return new TimeInterval(period.Begin, period.End);
        }

        /// <summary>
        /// Both bounds must be present. If either is null the method returns null, and that null is
        /// then passed to PeriodDescription.GetDescription for the column text and mapped to
        /// MaxInterval for the column value.
        /// </summary>
        private static KELiteDatePeriod GetPeriod(ISfrReportDCViewDescriptor dc)
        {
            var beginPeriod = dc.BeginPeriod;
            var endPeriod = dc.EndPeriod;
            if(!beginPeriod.HasValue || !endPeriod.HasValue)
                return null;
            return new KELiteDatePeriod {Begin = beginPeriod.Value, End = endPeriod.Value};
        }
    }
}
