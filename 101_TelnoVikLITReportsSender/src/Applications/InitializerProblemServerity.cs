/*
 * Severity of an initializer problem; Error comes first and is the default value.
 */
namespace TelnoVik.LIT.ReportsSender.Applications
{
    public enum InitializerProblemServerity
    {
        Error,
        Warning,
    }
}
