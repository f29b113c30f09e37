/*
 * Builds a one-row Excel template whose cells hold {{Room}} and {{Count}} placeholders, fills it
 * from an anonymous model with ReportGenerator, and reads the result back with the headers as
 * keys.
 */
using MiniExcelLibs;
using TelnoVik.Talk.Reports;
using Xunit;

namespace Tests.TelnoVikTalkReports;

public class ReportGeneratorTests
{
    [Fact]
    public async Task Excel_report_fills_the_template_with_the_model()
    {
        using var template = new MemoryStream();
        await MiniExcel.SaveAsAsync(template, new[] { new Dictionary<string, object> { ["Room"] = "{{Room}}", ["Count"] = "{{Count}}" } });

        await using var report = await ReportGenerator.WriteExcelReport(new { Room = "Планёрка", Count = 12 }, template.ToArray());

        var row = Assert.Single(MiniExcel.Query(report, useHeaderRow: true).Cast<IDictionary<string, object>>());
        Assert.Equal("Планёрка", row["Room"]);
        // Converting the value keeps the check independent of which numeric type the reader
        // returns.
        Assert.Equal(12d, Convert.ToDouble(row["Count"]));
    }
}
