/*
 * Binds the room statistics model to the template name
 * TelnoVik.Talk.Rooms.Statistics.Reports.Templates.RoomStatisticsTemplate, which is built from
 * this class's namespace.
 */
using TelnoVik.Talk.Reports;
using TelnoVik.Talk.Rooms.Statistics.Reports.Models;

namespace TelnoVik.Talk.Rooms.Statistics.Reports;

public class RoomStatisticsExcelReportGenerator : ExcelReportGenerator<RoomStatisticsReportModel>
{
    protected override string TemplateName => $"{typeof(RoomStatisticsExcelReportGenerator).Namespace}.Templates.RoomStatisticsTemplate";
}
