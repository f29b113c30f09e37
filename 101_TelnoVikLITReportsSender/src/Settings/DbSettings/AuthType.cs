/*
 * Two authentication kinds, Sql with value 0 as default and Integrated with 1.
 */
namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings
{
    public enum AuthType
    {
        Sql = 0,
        Integrated
    }
}
