/*
 * Two separate boolean checks, one for warning level and one for error level.
 */
namespace TelnoVik.LIT.ReportsSender.Tools
{
    public interface IDeprecationWarningAvailability
    {
        bool IsWarning();
        bool IsError();
    }
}
