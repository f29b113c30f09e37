/*
 * MIME type strings for XML, iCalendar and CSV content.
 */
namespace TelnoVik.Talk.Common.Data;

public static class ContentType
{
    public static readonly string Xml = "application/xml";
    public static readonly string Calendar = "text/calendar";
    public static readonly string Csv = "text/csv";
}
