using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.LocalInformation;
using TelnoVik.LIT.ReportsSender.Fonts;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Support;

namespace TelnoVik.LIT.ReportsSender.FeatureNotificationForms
{
    /// <summary>
    /// About the program: its version and the core's, the active accounts (their server and head organization), the
    /// help site of this installation, and the button that opens the support page.
    /// </summary>
    public class AboutForm : FixedDialogForm
    {
        public AboutForm([NotNull] IAccount[] activeAccounts, [NotNull] LocalInformationSettings localInformation, [NotNull] IModernFontApplier modernFontApplier,
                         [NotNull] IOpenSupportPageActionFactory openSupportPageActionFactory, [NotNull] IBrowser browser)
            : base("О программе", new Size(480, 320))
        {
            if (activeAccounts == null) throw new ArgumentNullException(nameof(activeAccounts));
            if (localInformation == null) throw new ArgumentNullException(nameof(localInformation));
            if (openSupportPageActionFactory == null) throw new ArgumentNullException(nameof(openSupportPageActionFactory));
            if (browser == null) throw new ArgumentNullException(nameof(browser));

            var layout = new TableLayoutPanel {Dock = DockStyle.Fill, ColumnCount = 1, Padding = new Padding(12)};
            var titleLabel = new Label {AutoSize = true, Text = "Отправка отчетности"};
            (modernFontApplier ?? throw new ArgumentNullException(nameof(modernFontApplier))).ApplyBoldTo(titleLabel, 1.4f);
            layout.Controls.Add(titleLabel);
            layout.Controls.Add(new Label {AutoSize = true, Text = "Версия программы: " + Assembly.GetEntryAssembly()?.GetName().Version});
            layout.Controls.Add(new Label {AutoSize = true, Text = "Версия ядра: " + KELiteCore.CoreVersion});
            var accountsText = activeAccounts.Length == 0
                                   ? "Активных учетных записей нет"
                                   : "Учетные записи:" + Environment.NewLine + string.Join(Environment.NewLine, activeAccounts.Select(Describe));
            layout.Controls.Add(new Label {AutoSize = true, Text = accountsText, Margin = new Padding(3, 8, 3, 8)});
            var helpUrl = localInformation.HelpUrl;
            if (!string.IsNullOrEmpty(helpUrl))
            {
                var helpLink = new LinkLabel {AutoSize = true, Text = helpUrl};
                helpLink.LinkClicked += (sender, args) => browser.TryOpen(helpUrl);
                layout.Controls.Add(helpLink);
            }
            var okButton = new Button {Text = "OK", DialogResult = DialogResult.OK};
            var supportButton = new Button {Text = "Техподдержка", AutoSize = true};
            supportButton.Click += (sender, args) => openSupportPageActionFactory.Create(this).Execute();
            var buttons = CreateButtonsRow(okButton, supportButton);
            Controls.Add(layout);
            Controls.Add(buttons);
            AcceptButton = okButton;
        }

        private static string Describe(IAccount account)
        {
            var head = account.FindHeadOrganization();
            return "  " + account.Title + " (" + account.ServerName + ")" + (head == null ? string.Empty : ", " + head.Title + " " + head.GetInnKpp());
        }
    }
}
