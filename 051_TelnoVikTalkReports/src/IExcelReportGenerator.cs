/*
 * Contract turning a reference-type model into an Excel report, with optional cancellation.
 */
using System.Threading;

namespace TelnoVik.Talk.Reports;

public interface IExcelReportGenerator<TModel> where TModel : class
{
    ExcelReport GetReport(TModel model, CancellationToken token = default);
}
