/*
 * Moscow's fixed three-hour UTC offset, the base for report Offset values.
 */
namespace TelnoVik.Talk.Rooms.Statistics.Reports.Models;

public class StatisticsReportConstants
{
    public static readonly TimeSpan MskOffset = TimeSpan.FromHours(3);
}
