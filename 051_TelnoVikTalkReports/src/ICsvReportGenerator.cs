/*
 * Contract turning a reference-type model into a CSV report, with optional cancellation.
 */
using System.Threading;

namespace TelnoVik.Talk.Reports;

public interface ICsvReportGenerator<TModel> where TModel : class
{
    CsvReport GetReport(TModel model, CancellationToken token = default);
}
