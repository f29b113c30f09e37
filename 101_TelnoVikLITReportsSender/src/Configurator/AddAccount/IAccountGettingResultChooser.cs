/*
 * Picks one AccountGettingResult out of the given array, or returns null, which callers must
 * check.
 */
using TelnoVik.LIT.KELite.Core.Service.Accounts;

namespace TelnoVik.LIT.ReportsSender.Configurator.AddAccount
{
    public interface IAccountGettingResultChooser
    {
        [CanBeNull]
        AccountGettingResult Choose([NotNull] AccountGettingResult[] accountGettingResults);
    }
}
