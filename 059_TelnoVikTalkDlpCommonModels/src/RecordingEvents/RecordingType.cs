using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models.RecordingEvents;

/// <summary>
/// Тип записи
/// </summary>
public enum RecordingType
{
    /// <summary>
    /// Values start at 1; 0 is not a named member.
    /// </summary>
    Cloud = 1,
    Local = 2,
}
