/*
 * Holds the room statistics report: room, period, participant rows, per-participant totals,
 * metrics and stream viewers. StreamViewers starts as an empty collection. Offset and Period work
 * as in the domain report, shifting From's offset by Moscow's three hours.
 */
using TelnoVik.Talk.Rooms.Statistics.Reports.Models.Stream;

namespace TelnoVik.Talk.Rooms.Statistics.Reports.Models;

public class RoomStatisticsReportModel
{
    public string? RoomName { get; set; }

    public string Offset => $"{(From.Offset - StatisticsReportConstants.MskOffset).Hours:+#;-#;0}";

    /// <summary>
    /// Returns the URL parameters header only when at least one participant has non-empty
    /// UrlParams, and null otherwise. RoomParticipants must be set before this is read.
    /// </summary>
    public string? UrlParamsHeader => RoomParticipants.Any(participant => !string.IsNullOrEmpty(participant.UrlParams)) ? "Параметры URL" : null;

    public DateTimeOffset From { get; set; }

    public DateTimeOffset To { get; set; }

    public int ParticipantCount { get; set; }

    public IEnumerable<ParticipantTotalDurationModel>? ParticipantTotalDurations { get; set; }

    public string Period => $"с {From.DateTime:dd.MM.yy}, {From.DateTime:t} по {To.DateTime:dd.MM.yy}, {To.DateTime:t}";

    public IEnumerable<RoomStatisticsParticipantModel>? RoomParticipants { get; set; }

    public RoomStatisticsReportMetricsModel? Metrics { get; set; }

    public IEnumerable<StreamStatisticsViewerModel> StreamViewers { get; set; } = [];
}
