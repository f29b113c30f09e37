/*
 * Describes an xlsx download: file name, fixed MIME type, and content opened on demand.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace TelnoVik.Talk.Reports;

public class ExcelReport : IReport
{
    public ExcelReport(string fileName, Func<ValueTask<Stream>> content)
    {
        FileName = fileName;
        // Stored uncalled, so no stream opens until a caller invokes it.
        OpenReadStream = content;
    }

    public string ContentType => "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

    public string FileName { get; }

    public Func<ValueTask<Stream>> OpenReadStream { get; }
}
