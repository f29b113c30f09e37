/*
 * MIME type constants for the Excel and CSV report formats.
 */
namespace TelnoVik.Talk.Reports;

public class ReportContentTypes
{
    public const string Excel = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
    public const string Csv = "text/csv";
}
