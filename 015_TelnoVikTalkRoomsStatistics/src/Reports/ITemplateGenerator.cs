/*
 * Contract for getting a report template's raw bytes by its name.
 */
namespace TelnoVik.Talk.Rooms.Statistics.Reports;

public interface ITemplateGenerator
{
    byte[] GetTemplate(string templateName);
}
