/*
 * Looks up template bytes by the subclass's template name and passes them, with the model, output
 * stream and token, to the shared report writer.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace TelnoVik.Talk.Rooms.Statistics.Reports
{
    public abstract class ExcelReportGenerator<TModel>
        where TModel : class
    {
        /// <summary>
        /// Must match a full embedded resource name exactly, or the template lookup throws.
        /// </summary>
        protected abstract string TemplateName { get; }

        public async Task WriteExcelReport(Stream outputStream, TModel model, CancellationToken token = default)
        {
            var template = ExcelTemplateGenerator.GetTemplate(TemplateName);
            await Talk.Reports.ReportGenerator.WriteExcelReport(outputStream, model, template, token);
        }
    }
}
