/*
 * Holds the column keys for the submission list and the default layout built from them: six
 * columns visible with the given widths, and five hidden.
 */
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;

namespace TelnoVik.LIT.ReportsSender.Presentation.Fns534SubmissionDCPresentation
{
	internal static class Fns534SubmissionColumns
	{
		public const string SubmissionStatus = "submissionStatus";
		public const string SubmissionFormName = "submissionFormName";
		public const string SubmissionSendTime = "submissionSendTime";
		public const string SubmissionReportingPeriod = "submissionReportingPeriod";
		public const string SubmissionInspCode = "submissionIdPol";
		public const string SubmissionInnKpp = "submissionInnKpp";
		public const string SubmissionKnd = "submissionKnd";
		public const string SubmissionPrizVidDok = "submissionPrizVidDok";
		public const string DCOrgTitle = "dcOrgTitle";
		public const string PrintStatus = "submissionPrintStatus";
		public const string OperatorName = "operatorName";

		/// <summary>
		/// Returns a new array on every call, so a caller may change the returned settings without
		/// affecting later defaults. Hidden entries still carry their own width, such as 65 for
		/// SubmissionKnd.
		/// </summary>
		public static ColumnSettings[] GetDefault()
		{
			return new[]
				{
					ColumnSettings.CreateVisible(SubmissionStatus, 150),
					ColumnSettings.CreateVisible(SubmissionFormName, 200),
					ColumnSettings.CreateVisible(SubmissionSendTime, 130),
					ColumnSettings.CreateVisible(SubmissionReportingPeriod, 130),
					ColumnSettings.CreateVisible(SubmissionInspCode, 80),
					ColumnSettings.CreateVisible(SubmissionInnKpp, 160),
					ColumnSettings.CreateInvisible(SubmissionKnd, 65),
					ColumnSettings.CreateInvisible(SubmissionPrizVidDok, 100),
					ColumnSettings.CreateInvisible(DCOrgTitle, 150),
					ColumnSettings.CreateInvisible(PrintStatus, 110),
					ColumnSettings.CreateInvisible(OperatorName, 150),
				};
		}
	}
}
