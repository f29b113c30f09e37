/*
 * Shows a modal account picker titled formTitle and listing the given accounts, then returns the
 * form's GetChosenOrDefault result.
 */
using System;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Configurator.AccountSelection
{
    public class AccountSelectionController : IAccountSelectionController
    {
        public AccountSelectionPresentation SelectAccount(string formTitle, AccountSelectionPresentation[] accounts, IWin32Window formOwner)
        {
            if (formTitle == null)
                throw new ArgumentNullException(nameof(formTitle));
            if (accounts == null)
                throw new ArgumentNullException(nameof(accounts));

            using (var accountSelectionForm = new AccountSelectionForm())
            {
                accountSelectionForm.Text = formTitle;
                accountSelectionForm.SetAccountsToSelect(accounts);
                // ShowDialog blocks until the form closes, so the choice is read only after the
                // user finishes; the using block disposes the form after that result is taken.
                accountSelectionForm.ShowDialog(formOwner);
                return accountSelectionForm.GetChosenOrDefault();
            }
        }
    }
}
