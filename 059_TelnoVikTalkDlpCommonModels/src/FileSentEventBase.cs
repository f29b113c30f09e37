using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

/// <summary>
/// Базовый тип события отправки файла
/// </summary>
public abstract class FileSentEventBase : RoomMessageEventBase
{
    /// <summary>
    /// Отправленный файл
    /// </summary>
    public DlpFileData File { get; init; }
}
