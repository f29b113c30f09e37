/*
 * Edits how the program reaches the service. InitDialog loads an IConnectionSetting into the
 * controls. GetConnectionSettings builds a new one from them, and the check button tests a
 * connection with that new object without touching the settings passed in. UpdateEnabled leaves
 * the proxy fields usable only in the own-proxy mode, and the credentials only when authorization
 * is ticked as well; it runs after loading and on each click of the radio buttons or the
 * authorization box. The password is decoded for display and encoded again on the way out.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Service.WebTransport;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Tools.DBSettings.Services;
using TelnoVik.LIT.KELite.Tools.Security;
using TelnoVik.LIT.ReportsSender.Gui;

namespace TelnoVik.LIT.ReportsSender.Settings.ConnectionSettings
{
    /// <summary>
    /// How the program connects to the service: straight, through the system's proxy or through a proxy of its own
    /// (address, port, local addresses past it, its user and password), and how long a request may take; the
    /// connection can be tried with what is entered.
    /// </summary>
    public class ConnectionSettingsDialog : FixedDialogForm
    {
        public ConnectionSettingsDialog()
            : base("Параметры сетевого подключения", new Size(420, 330))
        {

            // Two columns: captions sized to their text in the first, and the controls taking the
            // rest of the width in the second.
            var layout = new TableLayoutPanel {Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(10), AutoSize = true};
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            noProxyRadio = new RadioButton {Text = "Без прокси-сервера", AutoSize = true};
            systemProxyRadio = new RadioButton {Text = "Прокси-сервер системы", AutoSize = true};
            manualProxyRadio = new RadioButton {Text = "Свой прокси-сервер:", AutoSize = true};
            addressTextBox = new TextBox {Dock = DockStyle.Fill};
            // 8080 is only the starting value; it is kept when the loaded port falls outside 1 to
            // 65535.
            portUpDown = new NumericUpDown {Minimum = 1, Maximum = 65535, Value = 8080};
            bypassOnLocalCheckBox = new CheckBox {Text = "Не использовать для локальных адресов", AutoSize = true};
            authenticationCheckBox = new CheckBox {Text = "Прокси-сервер требует авторизации", AutoSize = true};
            userTextBox = new TextBox {Dock = DockStyle.Fill};
            passwordTextBox = new TextBox {Dock = DockStyle.Fill, UseSystemPasswordChar = true};
            // The timeout is entered in seconds, 5 to 3600, and stored in milliseconds.
            timeoutUpDown = new NumericUpDown {Minimum = 5, Maximum = 3600, Value = 120};
            // Each radio button spans both columns, so the next AddRow starts its caption in the
            // first column.
            foreach (var control in new Control[] {noProxyRadio, systemProxyRadio, manualProxyRadio})
            {
                layout.Controls.Add(control);
                layout.SetColumnSpan(control, 2);
            }
            AddRow(layout, "Адрес:", addressTextBox);
            AddRow(layout, "Порт:", portUpDown);
            layout.Controls.Add(bypassOnLocalCheckBox);
            layout.SetColumnSpan(bypassOnLocalCheckBox, 2);
            layout.Controls.Add(authenticationCheckBox);
            layout.SetColumnSpan(authenticationCheckBox, 2);
            AddRow(layout, "Пользователь:", userTextBox);
            AddRow(layout, "Пароль:", passwordTextBox);
            AddRow(layout, "Время ожидания ответа, с:", timeoutUpDown);
            // Only clicks refresh the enabled state; InitDialog calls UpdateEnabled itself after
            // setting the checks from code.
            foreach (var control in new Control[] {noProxyRadio, systemProxyRadio, manualProxyRadio, authenticationCheckBox})
                control.Click += (sender, args) => UpdateEnabled();

            var cancelButton = new Button {Text = "Отмена", DialogResult = DialogResult.Cancel};
            var okButton = new Button {Text = "OK", DialogResult = DialogResult.OK};
            var checkButton = new Button {Text = "Проверить подключение", AutoSize = true};
            checkButton.Click += (sender, args) => CheckConnection();
            var buttons = CreateButtonsRow(cancelButton, okButton, checkButton);
            Controls.Add(layout);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>Shows the connection of the settings.</summary>
        public void InitDialog([NotNull] IConnectionSetting settings)
        {
            var proxy = settings.Proxy ?? new ProxySettings();
            // A mode that matches none of the three leaves every radio button unchecked.
            noProxyRadio.Checked = proxy.Mode == ProxyMode.NoProxy;
            systemProxyRadio.Checked = proxy.Mode == ProxyMode.System;
            manualProxyRadio.Checked = proxy.Mode == ProxyMode.Manual;
            addressTextBox.Text = proxy.Address ?? string.Empty;
            // A port outside 1 to 65535, such as 0, would make setting Value throw, so the control
            // keeps its current value instead.
            if (proxy.Port >= portUpDown.Minimum && proxy.Port <= portUpDown.Maximum)
                portUpDown.Value = proxy.Port;
            bypassOnLocalCheckBox.Checked = proxy.BypassOnLocal;
            authenticationCheckBox.Checked = proxy.UseAuthentication;
            userTextBox.Text = proxy.UserName ?? string.Empty;
            passwordTextBox.Text = passwordService.Decode(proxy.EncodedPassword);
            // Milliseconds become whole seconds by integer division and are then clamped: 90500
            // gives 90, while 2000 gives 2 and is raised to 5.
            var timeoutSeconds = (settings.Advanced ?? new AdvancedConnectionSettings()).Timeout / 1000;
            timeoutUpDown.Value = Math.Max(timeoutUpDown.Minimum, Math.Min(timeoutUpDown.Maximum, timeoutSeconds));
            UpdateEnabled();
        }

        /// <summary>The connection as entered (the password kept encoded).</summary>
        public IConnectionSetting GetConnectionSettings()
        {
            // The mode falls to System when neither the own-proxy nor the no-proxy button is
            // checked, so a dialog loaded with an unknown mode returns System. The address and
            // user name are trimmed, and all fields are copied even when disabled.
            var proxy = new ProxySettings
                {
                    Mode = manualProxyRadio.Checked ? ProxyMode.Manual : noProxyRadio.Checked ? ProxyMode.NoProxy : ProxyMode.System,
                    Address = addressTextBox.Text.Trim(),
                    Port = (int)portUpDown.Value,
                    BypassOnLocal = bypassOnLocalCheckBox.Checked,
                    UseAuthentication = authenticationCheckBox.Checked,
                    UserName = userTextBox.Text.Trim(),
                    EncodedPassword = passwordService.Encode(passwordTextBox.Text)
                };
            // Seconds go back to milliseconds: 120 becomes 120000.
            return new ConnectionSetting(proxy, new AdvancedConnectionSettings {Timeout = (int)timeoutUpDown.Value * 1000});
        }

        private void CheckConnection()
        {
            try
            {
                // The wait cursor is shown only while the command runs, and it is gone before
                // either message box appears.
                using (new WaitCursor())
                    new CheckConnectionCommand(GetConnectionSettings()).Execute();
                MessageBox.Show(this, "Подключение установлено.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception exception)
            {
                // Any failure, whether in building the settings or in the check itself, is shown
                // rather than thrown, so the dialog stays open.
                ErrorInfoForm.ShowException("Не удалось подключиться", exception, this);
            }
        }

        private void UpdateEnabled()
        {
            var manual = manualProxyRadio.Checked;
            addressTextBox.Enabled = portUpDown.Enabled = bypassOnLocalCheckBox.Enabled = authenticationCheckBox.Enabled = manual;
            // The user and password need both the own proxy and the authorization box; with the
            // own proxy off they are disabled whatever the box shows.
            userTextBox.Enabled = passwordTextBox.Enabled = manual && authenticationCheckBox.Checked;
        }

        private static void AddRow(TableLayoutPanel layout, string caption, Control control)
        {
            layout.Controls.Add(new Label {Text = caption, AutoSize = true, Anchor = AnchorStyles.Left});
            layout.Controls.Add(control);
        }

        private class ConnectionSetting : IConnectionSetting
        {
            public ConnectionSetting(ProxySettings proxy, AdvancedConnectionSettings advanced)
            {
                Proxy = proxy;
                Advanced = advanced;
            }

            public ProxySettings Proxy { get; }
            public AdvancedConnectionSettings Advanced { get; }
        }

        /// <summary>
        /// Decodes the stored password for the password box and encodes the entered one for the
        /// settings.
        /// </summary>
        private readonly IDBPasswordService passwordService = new DBPasswordService(new PasswordStoreService());
        private readonly RadioButton noProxyRadio;
        private readonly RadioButton systemProxyRadio;
        private readonly RadioButton manualProxyRadio;
        private readonly TextBox addressTextBox;
        private readonly NumericUpDown portUpDown;
        private readonly CheckBox bypassOnLocalCheckBox;
        private readonly CheckBox authenticationCheckBox;
        private readonly TextBox userTextBox;
        private readonly TextBox passwordTextBox;
        private readonly NumericUpDown timeoutUpDown;
    }
}
