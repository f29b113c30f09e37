/*
 * Formats summary text from counts of reports, warrants and fails.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;

namespace TelnoVik.LIT.ReportsSender.AddReports
{
	public interface IHandledDocumentsSummaryGenerator
	{
		string GenerateSummaryText(int reportsCount, int warrantCount, int failsCount);
	}
}
