/*
 * Single parameterless attempt to log drive information.
 */
namespace TelnoVik.LIT.ReportsSender.Tools
{
    public interface IDrivesLogger
    {
        void TryLog();
    }
}
