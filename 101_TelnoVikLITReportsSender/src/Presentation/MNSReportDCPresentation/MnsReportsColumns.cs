/*
 * Holds the column keys for the FNS report list and the layout those columns start with.
 * GetDefault pairs each key with a width and a visibility flag. Six columns start visible, and
 * five more are listed but hidden until the user turns them on.
 */
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;

namespace TelnoVik.LIT.ReportsSender.Presentation.MNSReportDCPresentation
{
    internal static class MnsReportsColumns
    {
        /// <summary>
        /// Refer to columns through these constants and not the string values. The values are the
        /// keys handed to ColumnSettings.
        /// </summary>
        public const string ReportStatus = "reportStatus";
        public const string ReportFormName = "reportFormName";
        public const string ReportSendTime = "reportSendTime";
        /// <summary>
        /// The constant's name drops the "Start" that ends its key.
        /// </summary>
        public const string ReportReportingPeriod = "reportReportingPeriodStart";
        public const string ReportIdPol = "reportIdPol";
        public const string ReportInnKpp = "reportInnKpp";
        public const string ReportKND = "reportKND";
        public const string ReportPrizVidDok = "reportPrizVidDok";
        public const string ReportFullName = "reportFullName";
        public const string PrintStatus = "reportPrintStatus";
        public const string OperatorName = "operatorName";

        /// <summary>
        /// A new array is built on every call, so callers may change it freely. The array order is
        /// the default column order, and the second argument is each column's width.
        /// </summary>
        public static ColumnSettings[] GetDefault()
        {
            return new[]
                {
                    ColumnSettings.CreateVisible(ReportStatus, 150),
                    ColumnSettings.CreateVisible(ReportFormName, 200),
                    ColumnSettings.CreateVisible(ReportSendTime, 130),
                    ColumnSettings.CreateVisible(ReportReportingPeriod, 130),
                    ColumnSettings.CreateVisible(ReportIdPol, 80),
                    ColumnSettings.CreateVisible(ReportInnKpp, 160),
                    ColumnSettings.CreateInvisible(ReportKND, 65),
                    ColumnSettings.CreateInvisible(ReportPrizVidDok, 100),
                    ColumnSettings.CreateInvisible(ReportFullName, 150),
                    ColumnSettings.CreateInvisible(PrintStatus, 110),
                    ColumnSettings.CreateInvisible(OperatorName, 150),
                };
        }
    }
}
