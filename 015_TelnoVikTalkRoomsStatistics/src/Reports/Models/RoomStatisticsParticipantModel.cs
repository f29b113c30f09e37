/*
 * Defines one row of the room participant sheet. MiniExcel writes the named columns with Russian
 * headers and accepts the English aliases. It skips the id and guest flag, and prints entry and
 * exit as day.month.year hours:minutes:seconds.
 */
using MiniExcelLibs.Attributes;

namespace TelnoVik.Talk.Rooms.Statistics.Reports.Models;

public class RoomStatisticsParticipantModel
{
    [ExcelColumn(Name = "Имя", Aliases = ["Name"])]
    public string? ParticipantName { get; set; }

    [ExcelColumn(Ignore = true)]
    public string? ParticipantId { get; set; }

    [ExcelColumn(Ignore = true)]
    public bool IsGuest { get; set; }

    [ExcelColumn(Name = "Пользователь", Aliases = ["User type"])]
    public string? Participant { get; set; }

    [ExcelColumn(Name = "Email")]
    public string? ParticipantEmail { get; set; }

    [ExcelColumn(Name = "Группа", Aliases = ["Session hall"])]
    public string? SessionHall { get; set; }

    [ExcelColumn(Name = "Вход", Aliases = ["Entry"], Format = "dd.MM.yyyy HH:mm:ss")]
    public DateTime EntryTime { get; set; }

    [ExcelColumn(Name = "Выход", Aliases = ["Exit"], Format = "dd.MM.yyyy HH:mm:ss")]
    public DateTime? ExitTime { get; set; }

    /// <summary>
    /// RoomStatisticsReportModel.UrlParamsHeader checks this field to decide whether the URL
    /// parameters header appears.
    /// </summary>
    [ExcelColumn(Name = "Параметры URL", Aliases = ["URL parameters"])]
    public string? UrlParams { get; set; }
}
