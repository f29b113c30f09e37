using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using KE.API.KEService;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Gui;
using TelnoVik.LIT.KELite.Core.Service;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Certificate.Helpers;

namespace TelnoVik.LIT.ReportsSender
{
    /// <summary>
    /// Read-only dialog with environment details. It lists each active account's login, certificate
    /// organization and server, and the proxy used for each server. The copy button puts the text
    /// on the clipboard.
    /// </summary>
    public class UserEnvironmentForm : Form
    {
        public UserEnvironmentForm(IAccount[] accounts)
        {
            InitializeComponent();
            Init(accounts);
        }

        private void Init(IAccount[] accounts)
        {
            var certificateText = new CertificateText(new CertificateHelper());
            var sb = new System.Text.StringBuilder();
            sb.Append(new UserEnvironment().GetEnvironmentInfo());
            if (accounts.Length > 0)
            {
                sb.AppendLine("Активные пользователи:");
                foreach (var account in accounts)
                {
                    // Every account must also implement IServerAccount, otherwise the cast throws.
                    sb.AppendLine($"\t{account.Login} ({certificateText.GetOrganizationInfo(((IServerAccount)account).Certificate)}) на {((IServerAccount)account).ServerName}");
                }
                // Distinct lists each server's proxy once even when several accounts use that
                // server.
                AppendProxyParameters(sb, accounts.Select(x => ((IServerAccount)x).ServerName).Distinct());
            }
            else
            {
                sb.AppendLine("Активные пользователи отсутствуют");
                // With no accounts, a fixed default service address is probed instead.
                AppendProxyParameters(sb, new[] {"https://filing-service.example"});
            }
            textBox.Text = sb.ToString();
        }

        private void AppendProxyParameters(System.Text.StringBuilder stringBuilder, IEnumerable<string> serverNames)
        {
            stringBuilder.AppendLine("Параметры прокси:");
            foreach (var serverName in serverNames)
            {
                var uri = new Uri(keServiceUrl.BuildKEWebAddress(serverName));
                var proxy = proxySettingAccessor.GetWebProxy(uri);
                // Shows the proxy as host:port from the URI authority, or the direct-connection
                // text when the system proxy bypasses that address.
                var proxyDescription = proxy.IsBypassed(uri) ? "прямое соединение" : proxy.GetProxy(uri).Authority;
                stringBuilder.AppendLine($"\t{uri}: {proxyDescription}");
            }
        }

        private readonly KEServiceUrl keServiceUrl = new KEServiceUrl();
        private readonly ProxySettingAccessor proxySettingAccessor = new ProxySettingAccessor();

        private void buttonCopy_Click(object sender, System.EventArgs e)
        {
            // Line endings are converted back before the text goes to the clipboard.
            Clipboard.SetDataObject(TextNormalizer.DeNormalizeLineEndings(textBox.Text));
        }

        /// <summary>
        /// The close button is both the accept and the cancel button, so Enter and Esc both close
        /// the dialog with OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.closeButton = new Button();
            this.buttonCopy = new Button();
            this.textBox = new TextBoxWrapper();
            this.SuspendLayout();
            //
            // closeButton
            //
            this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.closeButton.DialogResult = DialogResult.OK;
            this.closeButton.FlatStyle = FlatStyle.System;
            this.closeButton.Location = new System.Drawing.Point(400, 248);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(88, 24);
            this.closeButton.TabIndex = 2;
            this.closeButton.Text = "Закрыть";
            //
            // buttonCopy
            //
            this.buttonCopy.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonCopy.FlatStyle = FlatStyle.System;
            this.buttonCopy.Location = new System.Drawing.Point(16, 248);
            this.buttonCopy.Name = "buttonCopy";
            this.buttonCopy.Size = new System.Drawing.Size(88, 24);
            this.buttonCopy.TabIndex = 3;
            this.buttonCopy.Text = "Копировать";
            this.buttonCopy.Click += new System.EventHandler(this.buttonCopy_Click);
            //
            // textBox
            //
            this.textBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textBox.Location = new System.Drawing.Point(16, 16);
            this.textBox.Multiline = true;
            this.textBox.Name = "textBox";
            this.textBox.ReadOnly = true;
            this.textBox.ScrollBars = ScrollBars.Both;
            this.textBox.Size = new System.Drawing.Size(472, 216);
            this.textBox.TabIndex = 4;
            this.textBox.WordWrap = false;
            //
            // UserEnvironmentForm
            //
            this.AcceptButton = this.closeButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(506, 280);
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.buttonCopy);
            this.Controls.Add(this.closeButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserEnvironmentForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Сведения о системе";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Button closeButton;
        private TextBox textBox;
        private Button buttonCopy;
    }
}
