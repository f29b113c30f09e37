/*
 * Offers the given accounts for selection under a form title and an optional owner window, and may
 * return null, so callers must check the result.
 */
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Configurator.AccountSelection
{
    public interface IAccountSelectionController
    {
        [CanBeNull]
        AccountSelectionPresentation SelectAccount([NotNull] string formTitle, [NotNull] AccountSelectionPresentation[] accounts, [CanBeNull] IWin32Window formOwner);
    }
}
