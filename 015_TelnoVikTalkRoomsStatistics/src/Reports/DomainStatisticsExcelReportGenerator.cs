/*
 * Binds the domain statistics model to the template name
 * TelnoVik.Talk.Rooms.Statistics.Reports.Templates.DomainStatisticsTemplate, which is built from
 * this class's namespace.
 */
using TelnoVik.Talk.Reports;
using TelnoVik.Talk.Rooms.Statistics.Reports.Models;

namespace TelnoVik.Talk.Rooms.Statistics.Reports;

public class DomainStatisticsExcelReportGenerator : ExcelReportGenerator<DomainStatisticReportModel>
{
    protected override string TemplateName => $"{typeof(DomainStatisticsExcelReportGenerator).Namespace}.Templates.DomainStatisticsTemplate";
}
