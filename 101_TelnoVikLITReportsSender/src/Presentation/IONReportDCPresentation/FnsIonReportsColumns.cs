/*
 * Holds the column keys of the FNS ION request list and its default layout.
 * DCListFnsIonDCPresentation creates its columns with these same constants, so a key must stay
 * identical in both places for a layout entry to reach its column. Nine keys carry the ionRequest
 * prefix, and the operator column uses "operatorName".
 */
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;

namespace TelnoVik.LIT.ReportsSender.Presentation.IONReportDCPresentation
{
    internal class FnsIonReportsColumns
    {
        public const string Status = "ionRequestStatus";
        public const string Service = "ionRequestService";
        public const string SendDateTime = "ionRequestSendDateTime";
        public const string Period = "ionRequestPeriod";
        public const string ReceiveDateTime = "ionRequestReceiveDateTime";
        public const string Inspection = "ionRequestInspection";
        public const string OrgId = "ionRequestOrgId";
        public const string OrgTitle = "ionRequestOrgTitle";
        public const string ResponseType = "ionRequestResponseType";
        public const string OperatorName = "operatorName";

        /// <summary>
        /// Returns a new array on each call, listed in the same order as the created columns. Seven
        /// columns start visible. Three start hidden: response type, organization title and
        /// operator name. The second argument gives each column's width; the period column, for
        /// example, gets 153.
        /// </summary>
        public static ColumnSettings[] GetDefault()
        {
            return new[]
                {
                    ColumnSettings.CreateVisible(Status, 100),
                    ColumnSettings.CreateVisible(Service, 150),
                    ColumnSettings.CreateVisible(SendDateTime, 130),
                    ColumnSettings.CreateVisible(Period, 153),
                    ColumnSettings.CreateVisible(ReceiveDateTime, 130),
                    ColumnSettings.CreateInvisible(ResponseType, 100),
                    ColumnSettings.CreateVisible(Inspection, 74),
                    ColumnSettings.CreateVisible(OrgId, 150),
                    ColumnSettings.CreateInvisible(OrgTitle, 150),
                    ColumnSettings.CreateInvisible(OperatorName, 150)
                };
        }
    }
}
