/*
 * Describes a downloadable CSV report whose content stream is produced on demand by the supplied
 * factory.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace TelnoVik.Talk.Reports;

public class CsvReport(string fileName, Func<ValueTask<Stream>> content) : IReport
{
    public string ContentType => "text/csv";
    public string FileName { get; } = fileName;
    public Func<ValueTask<Stream>> OpenReadStream { get; } = content;
}
