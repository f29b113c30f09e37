/*
 * Single parameterless attempt to log accounts.
 */
namespace TelnoVik.LIT.ReportsSender.Tools
{
    public interface IAccountsLogger
    {
        void TryLog();
    }
}
