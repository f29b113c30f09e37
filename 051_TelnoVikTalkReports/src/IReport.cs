/*
 * Downloadable report: MIME type, file name and a lazy content stream opener.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace TelnoVik.Talk.Reports;

public interface IReport
{
    string ContentType { get; }
    string FileName { get; }
    Func<ValueTask<Stream>> OpenReadStream { get; }
}
