/*
 * Describes one stream viewer row for the Excel report, with Russian column headers and a hidden
 * guest flag. GeoInfo starts as a new UserGeoInfo instance rather than null.
 */
using MiniExcelLibs.Attributes;

using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Rooms.Statistics.Reports.Models.Stream;

public class StreamStatisticsViewerModel
{
    public string? ViewerKey { get; set; }

    [ExcelColumn(Name = "Имя")]
    public string? ViewerName { get; set; }

    [ExcelColumn(Name = "Email")]
    public string? ViewerEmail { get; set; }

    [ExcelColumn(Name = "Пользователь")]
    public string? Viewer { get; set; }

    [ExcelColumn(Ignore = true)]
    public bool IsGuest { get; set; }

    [ExcelColumn(Name = "Вход", Format = "dd.MM.yyyy HH:mm:ss")]
    public DateTime? EntryTime { get; set; }

    [ExcelColumn(Name = "Выход", Format = "dd.MM.yyyy HH:mm:ss")]
    public DateTime ExitTime { get; set; }

    [ExcelColumn(Name = "Общая продолжительность нахождения в комнате")]
    public string? Duration => EntryTime.HasValue ? (ExitTime - EntryTime.Value).ToString(@"hh\:mm\:ss") : null;

    public UserGeoInfo GeoInfo { get; set; } = new UserGeoInfo();
}
