/*
 * Builds a CSV report from a room statistics model. It hands the room's participants and a file
 * name made from the room name to ReportGenerator.GetCsvReport.
 */
using System.Threading;

using TelnoVik.Talk.Reports;
using TelnoVik.Talk.Rooms.Statistics.Reports.Models;

namespace TelnoVik.Talk.Rooms.Statistics.Reports
{
    public class RoomStatisticsCsvReportGenerator : ICsvReportGenerator<RoomStatisticsReportModel>
    {
        /// <summary>
        /// Unlike the domain generator, the token has no default here.
        /// </summary>
        public CsvReport GetReport(RoomStatisticsReportModel model, CancellationToken token)
        {
            return ReportGenerator.GetCsvReport(model.RoomParticipants, FileName(model.RoomName), token);
        }

        private static string FileName(string roomName)
        {
            return $"Статистика по комнате {roomName}.csv";
        }
    }
}
