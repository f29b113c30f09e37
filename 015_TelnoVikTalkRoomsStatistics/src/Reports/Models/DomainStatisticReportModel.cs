/*
 * Holds the data for the domain statistics report: the domain title, the period, counts and one
 * row per participant session. MiniExcel attributes set the Russian column headers, accept English
 * aliases and hide the internal id and flag fields. Offset and Period are computed from From and
 * To.
 */
using MiniExcelLibs.Attributes;

namespace TelnoVik.Talk.Rooms.Statistics.Reports.Models;

public class DomainStatisticReportModel
{
    public string? DomainTitle { get; set; }

    /// <summary>
    /// Gives the whole hours of From's offset relative to Moscow time, with a sign: +5 gives "+2",
    /// +3 gives "0" and UTC gives "-3". Minutes are dropped, so +5:30 also gives "+2".
    /// </summary>
    public string Offset => $"{(From.Offset - StatisticsReportConstants.MskOffset).Hours:+#;-#;0}";

    public DateTimeOffset From { get; set; }

    public DateTimeOffset To { get; set; }

    /// <summary>
    /// Uses the local clock time of each offset; the t format follows the current culture.
    /// </summary>
    public string Period => $"с {From.DateTime:dd.MM.yy}, {From.DateTime:t} по {To.DateTime:dd.MM.yy}, {To.DateTime:t}";
    public int RoomCount { get; set; }
    public int ParticipantCount { get; set; }
    public IEnumerable<DomainStatisticsParticipantModel>? Participants { get; set; }
}

public class DomainStatisticsParticipantModel
{
    [ExcelColumn(Name = "Имя", Aliases = ["Name"])]
    public string? ParticipantName { get; set; }

    [ExcelColumn(Ignore = true)]
    public string? ParticipantId { get; set; }

    [ExcelColumn(Name = "Email")]
    public string? Email { get; set; }

    [ExcelColumn(Name = "Название комнаты", Aliases = ["Room title"])]
    public string? RoomTitle { get; set; }

    [ExcelColumn(Name = "Идентификатор комнаты", Aliases = ["Room Id"])]
    public string? RoomId { get; set; }

    [ExcelColumn(Ignore = true)]
    public bool IsDisabled { get; set; }

    [ExcelColumn(Name = "Заблокирован", Aliases = ["Blocked"])]
    public string? Disabled { get; set; }

    [ExcelColumn(Ignore = true)]
    public bool IsGuest { get; set; }

    [ExcelColumn(Name = "Пользователь", Aliases = ["User type"])]
    public string? Participant { get; set; }

    [ExcelColumn(Name = "Вход", Aliases = ["Entry"], Format = "dd.MM.yyyy HH:mm:ss")]
    public DateTime EntryTime { get; set; }

    [ExcelColumn(Name = "Выход", Aliases = ["Exit"], Format = "dd.MM.yyyy HH:mm:ss")]
    public DateTime? ExitTime { get; set; }

    [ExcelColumn(Name = "Время в комнате", Aliases = ["Duration"])]
    public string? Duration => ExitTime.HasValue ? (ExitTime.Value - EntryTime).ToString(@"hh\:mm\:ss") : null;

    [ExcelColumn(Name = "Время последней активности", Aliases = ["Last activity time"], Format = "dd.MM.yyyy HH:mm:ss")]
    public DateTime? LastActivityDate { get; set; }
}
