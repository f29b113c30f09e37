/*
 * Holds the string keys of the FSS list columns and their default layout. The same constants
 * identify the columns built in DCListFssDCPresentation. GetDefault returns a width and visibility
 * for each key, with eight columns visible and three hidden.
 */
#region

using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;

#endregion

namespace TelnoVik.LIT.ReportsSender.Presentation.Fss
{
    internal static class FssColumns
    {
        /// <summary>
        /// A new array is created on each call, so one caller's changes do not reach another. The
        /// order here differs from the order in which DCListFssDCPresentation defines the columns.
        /// </summary>
        public static ColumnSettings[] GetDefault()
        {
            return new[]
                {
                    ColumnSettings.CreateVisible(Status, 140),
                    ColumnSettings.CreateVisible(FormName, 60),
                    ColumnSettings.CreateVisible(RegNumber, 140),
                    ColumnSettings.CreateVisible(ReportInnKpp, 150),
                    ColumnSettings.CreateVisible(SendDateTime, 130),
                    ColumnSettings.CreateVisible(OrgTitle, 150),
                    ColumnSettings.CreateVisible(ReportPeriod, 120),
                    ColumnSettings.CreateVisible(NumCorr, 130),
                    ColumnSettings.CreateInvisible(SubordinateCode, 110),
                    ColumnSettings.CreateInvisible(PrintStatus, 110),
                    ColumnSettings.CreateInvisible(OperatorName, 150)
                };
        }

        /// <summary>
        /// Changing a value changes the key used both by the column definition and by its default
        /// settings.
        /// </summary>
        public const string FormName = "fssFormName";
        public const string Status = "fssReportStatus";
        public const string RegNumber = "fssRegistrationNumber";
        public const string ReportInnKpp = "fssReportInnKpp";
        public const string SendDateTime = "fssSendDateTime";
        public const string OrgTitle = "fssReportOrgTitle";
        public const string ReportPeriod = "fssReportPeriod";
        public const string SubordinateCode = "fssSubordinateCode";
        public const string NumCorr = "fssNumCorr";
        public const string PrintStatus = "fssPrintDocumentStatus";
        /// <summary>
        /// Unlike the other keys, this one carries no "fss" prefix.
        /// </summary>
        public const string OperatorName = "operatorName";
    }
}
