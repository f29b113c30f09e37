/*
 * Defines the list columns for submission view descriptors. It hands them to the generic list
 * presentation base, together with a status image provider and the default column set from
 * Fns534SubmissionColumns. Every column gets an id, a header, a text selector and a find strategy.
 * Some columns also pass a second selector that returns a typed value (the UI status, the send
 * date, or a time interval) alongside the display text.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Gui.PeriodDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Fns534Submission;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;
using TelnoVik.LIT.ReportsSender.Properties;
using TelnoVik.LIT.ReportsSender.Views;

using TextHelper = TelnoVik.LIT.KELite.Tools.TextHelper;
namespace TelnoVik.LIT.ReportsSender.Presentation.Fns534SubmissionDCPresentation
{
    public class DCListFns534SubmissionDCPresentation : DCListDCPresentation<IFns534SubmissionDCViewDescriptor>
    {
        /// <summary>
        /// CreateColumns is passed as a delegate, not called here. The base decides when to invoke
        /// it with its own column factory.
        /// </summary>
        public DCListFns534SubmissionDCPresentation()
            : base(new Fns534SubmissionStatusImageProvider(), CreateColumns, Fns534SubmissionColumns.GetDefault())
        {
        }

        /// <summary>
        /// The reporting period column uses the same BeginPeriod and EndPeriod twice: once wrapped
        /// in a KELiteDatePeriod for the display text, and once as a TimeInterval for the typed
        /// value. The INN-KPP column joins the two values with a hyphen. Text columns built from
        /// Knd, PrizVidDok and TaxPayerFullName go through GetStringSafely.
        /// </summary>
        private static IList<IDCListColumn> CreateColumns(DCListColumnFactory<IFns534SubmissionDCViewDescriptor> columnsFactory)
        {
            return new[]
                   {
                       columnsFactory.CreateColumn(@"submissionStatus", @"Статус", dc => dc.DCUIStatus.UserText,
                                                   dc => dc.DCUIStatus, TextFindStrategy.StartsWithGreedy),
                       columnsFactory.CreateColumn(@"submissionFormName", @"Имя формы", dc => dc.FormName, TextFindStrategy.Contains),
                       columnsFactory.CreateColumn(@"submissionSendTime", @"Дата отправки", SendTimeToText, GetSendDateTime, TextFindStrategy.Contains),
                       columnsFactory.CreateColumn(@"submissionReportingPeriod", @"Отчетный период",
                                                   dc => PeriodDescription.GetDescription(new KELiteDatePeriod {Begin = dc.BeginPeriod, End = dc.EndPeriod}),
                                                   dc => new TimeInterval(dc.BeginPeriod, dc.EndPeriod), TextFindStrategy.Contains),
                       columnsFactory.CreateColumn(@"submissionIdPol", @"Код КО", GetInspectionText, TextFindStrategy.Contains),
                       columnsFactory.CreateColumn(@"submissionInnKpp", @"ИНН-КПП",
                                                   dc => TextHelper.Join("-", dc.SubmissionInn, dc.SubmissionKpp), TextFindStrategy.Contains),
                       columnsFactory.CreateColumn(@"submissionKnd", @"КНД", dc => dc.Knd.GetStringSafely(), TextFindStrategy.StartsWith),
                       columnsFactory.CreateColumn(@"submissionPrizVidDok", @"Вид документа", dc => dc.PrizVidDok.GetStringSafely(), TextFindStrategy.StartsWith),
                       columnsFactory.CreateColumn(@"dcOrgTitle", @"Название организации", dc => dc.TaxPayerFullName.GetStringSafely(), TextFindStrategy.Contains),
                       columnsFactory.CreateColumn(@"submissionPrintStatus", @"Печатная форма", dc => PrintedFormColumnDescriptor.FindPrintStatus(dc.PrintStatus), TextFindStrategy.Contains),
                       columnsFactory.CreateColumn(@"operatorName", @"ФИО оператора", dc => dc.OperatorName, TextFindStrategy.Contains),
                   };
        }

        /// <summary>
        /// Shows the territorial inspection code after an arrow only when it is non-empty. For
        /// example, InspectionCode "7700" with TerritorialInspectionCode "7701" gives "7700 →
        /// 7701". A null or empty territorial code gives just InspectionCode.
        /// </summary>
        private static string GetInspectionText(IFns534SubmissionDCViewDescriptor dc)
        {
            return !string.IsNullOrEmpty(dc.TerritorialInspectionCode)
                       ? dc.InspectionCode + " → " + dc.TerritorialInspectionCode
                       : dc.InspectionCode;
        }
    }
}
