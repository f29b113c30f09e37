/*
 * Exposes one boolean answer through the IsTrue property, with no arguments.
 */
namespace TelnoVik.LIT.ReportsSender.Tools
{
    public interface IAccountsHasNoProblem
    {
        bool IsTrue { get; }
    }
}
