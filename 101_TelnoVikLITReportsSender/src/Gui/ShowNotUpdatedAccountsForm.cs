/*
 * Shows a fixed message above a list of the given accounts, each by its ToString text, and closes
 * with OK. A null list is refused; an empty one shows an empty list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Service.Accounts;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    /// <summary>The accounts whose data could not be brought up to date from the service at the start.</summary>
    public class ShowNotUpdatedAccountsForm : FixedDialogForm
    {
        public ShowNotUpdatedAccountsForm([NotNull] IList<AccountUI> accounts)
            : base("Учетные записи не обновлены", new Size(520, 260))
        {
            if (accounts == null) throw new ArgumentNullException(nameof(accounts));
            var captionLabel = new Label
                {
                    Dock = DockStyle.Top,
                    Height = 48,
                    Padding = new Padding(8),
                    Text = "Не удалось обновить данные учетных записей с сервера. Проверьте подключение к интернету; данные обновятся при следующем запуске."
                };
            var accountsList = new ListBox {Dock = DockStyle.Fill, IntegralHeight = false};
            accountsList.Items.AddRange(accounts.Select(account => (object)account.ToString()).ToArray());
            // DialogResult OK closes the dialog when the button is pressed, and AcceptButton lets
            // Enter press it.
            var okButton = new Button {Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom};
            // The Fill list is added before the Top caption and Bottom button, so WinForms docks
            // it last and it takes only the space they leave.
            Controls.Add(accountsList);
            Controls.Add(captionLabel);
            Controls.Add(okButton);
            AcceptButton = okButton;
        }
    }
}
