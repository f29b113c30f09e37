/*
 * Holds the column keys shared by the SFR list's column definitions and its ColumnSettings, plus
 * the default column layout. GetDefault lists all eleven keys. Nine of them are visible, while
 * PrintStatus and OperatorName start hidden.
 */
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;

namespace TelnoVik.LIT.ReportsSender.Presentation.SfrReportDCPresentation
{
    internal static class SfrReportColumns
    {
        /// <summary>
        /// Each constant is the only link between a column built in DCListSfrReportDCPresentation
        /// and its entry in the settings, so both must use the same constant.
        /// </summary>
        public const string FormName = "formName";
        public const string InnKpp = "sfrInnKpp";
        public const string OperatorName = "operatorName";
        public const string OrganizationTitle = "sfrReportOrganizationTitle";
        public const string RegNumber = "sfrReportRegNumber";
        public const string SendTime = "sfrReportSendTime";
        public const string Status = "sfrReportStatus";
        public const string UpfrCode = "sfrUpfrCode";
        public const string PrintStatus = "sfrPrintStatus";
        public const string CalculatingPeriod = "сalculatingPeriod";
        public const string CorrectionType = "correctionType";

        /// <summary>
        /// Builds a new array on every call, so changing one result does not affect later defaults.
        /// The order matches the order of the columns in DCListSfrReportDCPresentation.
        /// </summary>
        public static ColumnSettings[] GetDefault()
        {
            return
                new[]
                    {
                        ColumnSettings.CreateVisible(Status, 100),
                        ColumnSettings.CreateVisible(FormName, 100),
                        ColumnSettings.CreateVisible(CalculatingPeriod, 120),
                        ColumnSettings.CreateVisible(CorrectionType, 75),
                        ColumnSettings.CreateVisible(SendTime, 130),
                        ColumnSettings.CreateVisible(UpfrCode, 70),
                        ColumnSettings.CreateVisible(OrganizationTitle, 130),
                        ColumnSettings.CreateVisible(InnKpp, 150),
                        ColumnSettings.CreateVisible(RegNumber, 110),
                        ColumnSettings.CreateInvisible(PrintStatus, 110),
                        ColumnSettings.CreateInvisible(OperatorName, 150),
                    };
        }
    }
}
