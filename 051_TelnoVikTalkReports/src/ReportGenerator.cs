/*
 * Renders models to Excel via templates or to CSV with MiniExcel, either into a new rewound memory
 * stream or into a caller's stream that is then flushed and disposed.
 */
namespace TelnoVik.Talk.Reports;

public static class ReportGenerator
{
    public static async Task<Stream> WriteExcelReport<TModel>(TModel model, byte[] template, CancellationToken token = default)
    {
        var memoryStream = new MemoryStream();
        await MiniExcelLibs.MiniExcel.SaveAsByTemplateAsync(memoryStream, template, model, cancellationToken: token);
        // Rewinds so the caller reads from the start; the caller owns the returned stream.
        memoryStream.Position = 0;
        return memoryStream;
    }

    public static async Task WriteExcelReport<TModel>(Stream outputStream, TModel model, byte[] template, CancellationToken token = default)
    {
        await MiniExcelLibs.MiniExcel.SaveAsByTemplateAsync(outputStream, template, model, cancellationToken: token);
        await outputStream.FlushAsync(token);
        // The caller's stream is closed here, so it cannot be reused afterwards.
        await outputStream.DisposeAsync();
    }

    public static async Task WriteCsvReport<TModel>(Stream outputStream, TModel model, CancellationToken token = default)
    {
        await MiniExcelLibs.MiniExcel.SaveAsAsync(outputStream, model, excelType: MiniExcelLibs.ExcelType.CSV, cancellationToken: token);
        await outputStream.FlushAsync(token);
        await outputStream.DisposeAsync();
    }

    /// <summary>
    /// Nothing is rendered until OpenReadStream is called; each call builds a fresh stream from the
    /// captured model and token.
    /// </summary>
    public static CsvReport GetCsvReport<TModel>(TModel model, string fileName, CancellationToken token = default)
        => new(fileName,
               async () =>
               {
                   var stream = new MemoryStream();
                   await MiniExcelLibs.MiniExcel.SaveAsAsync(stream, model, excelType: MiniExcelLibs.ExcelType.CSV, cancellationToken: token);
                   stream.Seek(0, SeekOrigin.Begin);

                   return stream;
               });
}
