/*
 * Defines the list view of statistical reports. A static table holds the column keys with their
 * default widths and visibility, and an image map links UI statuses to status icons. The list
 * presentation hands both of these, plus a column-building callback, to its generic base. The
 * callback pairs each key constant with a header and value selectors. The same constants appear in
 * the defaults and in the built columns, which is what ties each column to its settings entry.
 * Small helpers supply placeholder text when the form name or reporting period is missing, and
 * choose which inspection code to display depending on whether the report has been sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.Gui.PeriodDescriptors;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Stat;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;
using TelnoVik.LIT.ReportsSender.Images;
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation.StatReportDCPresentation
{
    /// <summary>
    /// Column keys are string identifiers shared by the default settings and the column factory.
    /// Renaming one affects both places at once.
    /// </summary>
    internal static class StatReportsColumns
    {
        public const string ReportStatus = "reportStatus";
        public const string ReportFormName = "reportFormName";
        public const string ReportSendTime = "reportSendTime";
        /// <summary>
        /// The key string ends in "Start", unlike its constant name. Only the string value is used
        /// as the column identifier.
        /// </summary>
        public const string ReportReportingPeriod = "reportReportingPeriodStart";
        public const string ReportStatInspection = "reportStatInspection";
        public const string ReportOkpo = "okpo";
        public const string OrganizationInnKpp = "reportInnKpp";
        public const string OrganizationTitle = "reportFullName";
        public const string PrintStatus = "statPrintStatus";
        public const string OperatorName = "operatorName";

        /// <summary>
        /// Builds a new array on each call. Eight columns start visible and the last two start
        /// hidden, with the widths given here.
        /// </summary>
        public static ColumnSettings[] GetDefault()
        {
            return new[]
                {
                    ColumnSettings.CreateVisible(ReportStatus, 150),
                    ColumnSettings.CreateVisible(ReportFormName, 200),
                    ColumnSettings.CreateVisible(ReportSendTime, 130),
                    ColumnSettings.CreateVisible(ReportReportingPeriod, 130),
                    ColumnSettings.CreateVisible(ReportStatInspection, 80),
                    ColumnSettings.CreateVisible(ReportOkpo, 120),
                    ColumnSettings.CreateVisible(OrganizationInnKpp, 160),
                    ColumnSettings.CreateVisible(OrganizationTitle, 150),
                    ColumnSettings.CreateInvisible(PrintStatus, 110),
                    ColumnSettings.CreateInvisible(OperatorName, 150),
                };
        }
    }
    /// <summary>
    /// Supplies the base image provider with a fixed map from common UI statuses to icons. Both
    /// Processed and NotProcessed reuse the protocol filter images.
    /// </summary>
    internal class StatStatusImageProvider : ImageProvider
    {
        public StatStatusImageProvider()
            : base(imagesMap)
        {
        }

        /// <summary>
        /// The map is static, so all provider instances share one dictionary.
        /// </summary>
        [NotNull]
        private static readonly Dictionary<DCUIStatus, IImageAccessor> imagesMap =
            new Dictionary<DCUIStatus, IImageAccessor>
                {
                    {CommonDCUIStatuses.New, ReportsSenderImagesAccessor.StatusUnprocessed},
                    {CommonDCUIStatuses.CheckedErrors, ReportsSenderImagesAccessor.StatusCheckedErrors},
                    {CommonDCUIStatuses.CheckedWarnings, ReportsSenderImagesAccessor.StatusCheckedWarnings},
                    {CommonDCUIStatuses.CheckedOK, ReportsSenderImagesAccessor.StatusCheckedOK},
                    {CommonDCUIStatuses.Sent, ReportsSenderImagesAccessor.StatusSending},
                    {CommonDCUIStatuses.Delivered, ReportsSenderImagesAccessor.StatusSendWithReceipt},
                    {CommonDCUIStatuses.Processed, ReportsSenderImagesAccessor.ProtocolFilterPositive},
                    {CommonDCUIStatuses.NotProcessed, ReportsSenderImagesAccessor.ProtocolFilterNegative},
                };
    }
    public class DCListStatReportDCPresentation : DCListDCPresentation<IStatReportDCViewDescriptor>
    {
        /// <summary>
        /// The base gets the icon provider, the callback that builds the columns, and the default
        /// column settings, in that order.
        /// </summary>
        public DCListStatReportDCPresentation()
            : base(new StatStatusImageProvider(), CreateColumns, StatReportsColumns.GetDefault())
        {
        }

        /// <summary>
        /// Receives the factory from the base and returns the ten columns in the same order as
        /// GetDefault. Where a second selector is passed (UI status, send time, TimeInterval of the
        /// period), the column carries a value separate from its displayed text. Some columns also
        /// pass a text-find strategy for searching.
        /// </summary>
        private static IList<IDCListColumn> CreateColumns(DCListColumnFactory<IStatReportDCViewDescriptor> columnsFactory)
        {
            return new IDCListColumn[]
                {
                    columnsFactory.CreateColumn(StatReportsColumns.ReportStatus, "Статус", dc => dc.DCUIStatus.UserText, dc => dc.DCUIStatus, TextFindStrategy.StartsWithGreedy),
                    columnsFactory.CreateColumn(StatReportsColumns.ReportFormName, "Имя формы", GetFormNameDescription, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(StatReportsColumns.ReportSendTime, "Дата отправки", SendTimeToText, GetSendDateTime),
                    columnsFactory.CreateColumn(StatReportsColumns.ReportReportingPeriod, "Отчетный период", GetPeriodDescription, dc => new TimeInterval(dc.BeginPeriod, dc.EndPeriod), TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(StatReportsColumns.ReportStatInspection, "Код КО", GetDisplayedTogs),
                    columnsFactory.CreateColumn(StatReportsColumns.ReportOkpo, "ОКПО", dc => dc.Okpo),
                    columnsFactory.CreateColumn(StatReportsColumns.OrganizationInnKpp, "ИНН-КПП", dc => TextHelper.Join("-", dc.OrganizationInn, dc.OrganizationKpp)),
                    columnsFactory.CreateColumn(StatReportsColumns.OrganizationTitle, "Название организации", dc => dc.OrganizationTitle),
                    columnsFactory.CreateColumn(StatReportsColumns.PrintStatus, "Печатная форма", dc => PrintedFormColumnDescriptor.FindPrintStatus(dc.PrintStatus)),
                    columnsFactory.CreateColumn(StatReportsColumns.OperatorName, "ФИО оператора", dc => dc.OperatorName),
                };
        }

        /// <summary>
        /// The period is described from BeginPeriod and EndPeriod. When PeriodDescription yields
        /// null or empty, "Не определен" is shown instead.
        /// </summary>
        private static string GetPeriodDescription(IStatReportDCViewDescriptor dc)
        {
            var description = PeriodDescription.GetDescription(new KELiteDatePeriod {Begin = dc.BeginPeriod, End = dc.EndPeriod});
            return string.IsNullOrEmpty(description) ? "Не определен" : description;
        }

        /// <summary>
        /// A null or empty FormName is shown as "Неизвестная форма".
        /// </summary>
        private static string GetFormNameDescription(IStatReportDCViewDescriptor dc)
        {
            var formDescription = dc.FormName;
            return string.IsNullOrEmpty(formDescription) ? "Неизвестная форма" : formDescription;
        }

        /// <summary>
        /// Shows a different code depending on whether the report has been sent. While its UI
        /// status is in CommonDCUIStatuses.NotSentService, the organization's own OrgStatInspection
        /// is shown, with "Не указан" when it is empty.
        /// </summary>
        private static string GetDisplayedTogs(IStatReportDCViewDescriptor dc)
        {
            if(CommonDCUIStatuses.NotSentService.Contains(dc.DCUIStatus))
                return string.IsNullOrEmpty(dc.OrgStatInspection) ? "Не указан" : dc.OrgStatInspection;

            // Once the status is outside NotSentService, InspectionCode is returned as is, with no
            // placeholder.
            return dc.InspectionCode;
        }
    }
}
