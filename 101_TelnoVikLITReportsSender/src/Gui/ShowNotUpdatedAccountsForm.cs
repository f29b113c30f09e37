using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Service.Accounts;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    /// <summary>The accounts whose data could not be brought up to date from the service at the start.</summary>
    public class ShowNotUpdatedAccountsForm : Form
    {
        public ShowNotUpdatedAccountsForm([NotNull] IList<AccountUI> accounts)
        {
            if (accounts == null) throw new ArgumentNullException(nameof(accounts));
            Text = "Учетные записи не обновлены";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(520, 260);
            var captionLabel = new Label
                {
                    Dock = DockStyle.Top,
                    Height = 48,
                    Padding = new Padding(8),
                    Text = "Не удалось обновить данные учетных записей с сервера. Проверьте подключение к интернету; данные обновятся при следующем запуске."
                };
            var accountsList = new ListBox {Dock = DockStyle.Fill, IntegralHeight = false};
            accountsList.Items.AddRange(accounts.Select(account => (object)account.ToString()).ToArray());
            var okButton = new Button {Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom};
            Controls.Add(accountsList);
            Controls.Add(captionLabel);
            Controls.Add(okButton);
            AcceptButton = okButton;
        }
    }
}
