/*
 * Holds the string keys that identify PFR report list columns, along with the default column
 * layout. The same keys are used to build the columns, to fill the default settings and to match
 * header tags for tooltips, so a key must stay identical in all three places.
 */
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;

namespace TelnoVik.LIT.ReportsSender.Presentation.PFRReportDCPresentation
{
	internal class PfrReportsColumns
	{
		public const string OrganizationTitle = "pfrReportOrganizationTitle";
		public const string Status = "pfrReportStatus";
		public const string RegNumber = "pfrReportRegNumber";
		public const string CalculatingPeriod = "pfrReportCalculatingPeriod";
		public const string FormType = "pfrReportFormType";
		public const string CorrectionType = "pfrReportCorrectionType";
		public const string SendTime = "pfrReportSendTime";
		public const string UpfrCode = "pfrUpfrCode";
		public const string InnKpp = "pfrInnKpp";
		public const string OperatorName = "operatorName";
		public const string FormName = "formName";

		/// <summary>
		/// Lists each of the eleven keys exactly once, each with a width and a visibility flag.
		/// Registration number, organization title, INN-KPP and operator name start hidden.
		/// </summary>
		public static ColumnSettings[] GetDefault()
		{
			return new[]
			{
				ColumnSettings.CreateVisible(Status, 100),
				ColumnSettings.CreateVisible(FormName, 100),
				ColumnSettings.CreateVisible(CalculatingPeriod, 120),
				ColumnSettings.CreateVisible(FormType, 90),
				ColumnSettings.CreateVisible(CorrectionType, 75),
				ColumnSettings.CreateVisible(SendTime, 130),
				ColumnSettings.CreateInvisible(RegNumber, 110),
				ColumnSettings.CreateInvisible(OrganizationTitle, 130),
				ColumnSettings.CreateVisible(UpfrCode, 70),
				ColumnSettings.CreateInvisible(InnKpp, 150),
				ColumnSettings.CreateInvisible(OperatorName, 150)
			};
		}
	}
}
