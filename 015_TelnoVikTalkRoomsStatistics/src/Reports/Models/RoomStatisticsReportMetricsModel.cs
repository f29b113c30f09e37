/*
 * Two integer stream viewer metrics carried by the room statistics report.
 */
namespace TelnoVik.Talk.Rooms.Statistics.Reports.Models;

public class RoomStatisticsReportMetricsModel
{
    public int StreamViewersCount { get; set; }

    public int StreamViewersBuildSecondsDuration { get; set; }
}
