/*
 * Builds a CSV report from a domain statistics model by passing its participants, a file name made
 * from the domain title, and the token to ReportGenerator.GetCsvReport.
 */
using System.Threading;

using TelnoVik.Talk.Reports;
using TelnoVik.Talk.Rooms.Statistics.Reports.Models;

namespace TelnoVik.Talk.Rooms.Statistics.Reports
{
    public class DomainStatisticsCsvReportGenerator : ICsvReportGenerator<DomainStatisticReportModel>
    {
        /// <summary>
        /// The token defaults, so callers may omit it.
        /// </summary>
        public CsvReport GetReport(DomainStatisticReportModel model, CancellationToken token = default)
        {
            return ReportGenerator.GetCsvReport(model.Participants, FileName(model.DomainTitle), token);
        }

        /// <summary>
        /// Called with model.DomainTitle, so the file name carries the title between a fixed prefix
        /// and ".csv".
        /// </summary>
        private static string FileName(string domainId)
        {
            return $"Статистика по пространству {domainId}.csv";
        }
    }
}
