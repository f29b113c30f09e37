/*
 * Base for typed Excel reports: a subclass names its template, and both methods fetch the
 * language-specific template bytes, then fill them with the model through ReportGenerator.
 */
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using TelnoVik.Talk.Translation;

namespace TelnoVik.Talk.Reports;

public abstract class ExcelReportGenerator<TModel>
    where TModel : class
{
    /// <summary>
    /// Every instance loads all embedded xlsx resources of the assembly that GetCallingAssembly
    /// reports at construction.
    /// </summary>
    private readonly ExcelTemplateGenerator _excelTemplateGenerator = new(Assembly.GetCallingAssembly());

    protected abstract string TemplateName { get; }

    /// <summary>
    /// Disposes outputStream after writing.
    /// </summary>
    public async Task WriteExcelReport(Stream outputStream, TModel model, TranslationLang lang, CancellationToken token = default)
    {
        var excelReportTemplate = _excelTemplateGenerator.GetTemplate(TemplateName, lang);
        await ReportGenerator.WriteExcelReport(outputStream, model, excelReportTemplate, token);
    }

    public async Task<Stream> WriteExcelReport(TModel model, TranslationLang lang, CancellationToken token = default)
    {
        var excelReportTemplate = _excelTemplateGenerator.GetTemplate(TemplateName, lang);
        return await ReportGenerator.WriteExcelReport(model, excelReportTemplate, token);
    }
}
