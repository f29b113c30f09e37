/*
 * Describes a sent file: the ids are fixed at creation, while name, type and size can be changed
 * later.
 */
using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

public sealed class DlpFileData
{
    public string FileId { get; init; }
    public string DownloadPath { get; init; }
    public string FileName { get; set; }
    public string ContentType { get; set; }
    public long Size { get; set; }
}
