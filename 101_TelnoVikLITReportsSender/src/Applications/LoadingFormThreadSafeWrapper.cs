using System;
using System.Drawing;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Service.Licencing;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Images.regular;

namespace TelnoVik.LIT.ReportsSender.Applications
{
    /// <summary>
    /// The window shown while the program starts: the program's picture, its version and licence, and the step it is
    /// at, drawn anew at each step. It belongs to the thread that starts the program (Mono's windows serve one thread:
    /// another one's message loop would touch the main window's handle); the dialogs and messages of the start are
    /// shown over it, from any thread.
    /// </summary>
    public sealed class LoadingFormThreadSafeWrapper : IDisposable
    {
        public LoadingFormThreadSafeWrapper([NotNull] ILicenceInfo licenceInfo, [NotNull] string version)
        {
            if (licenceInfo == null) throw new ArgumentNullException(nameof(licenceInfo));
            form = CreateForm(licenceInfo.MainWindowTitlePostFix, version);
            form.Show();
            form.Refresh();
        }

        /// <summary>Shows what the start is doing now.</summary>
        public void AnnotateOperation(string text)
        {
            OnFormThread(() =>
                {
                    operationLabel.Text = text ?? string.Empty;
                    form.Refresh();
                });
        }

        /// <summary>Runs the work with the loading window as the owner of what it shows.</summary>
        public void ShowDialog([NotNull] Action<IWin32Window> work)
        {
            work(form);
        }

        /// <summary>Shows the dialog over the loading window.</summary>
        public DialogResult ShowDialog([NotNull] ThreadSafeShowDialogParams dialogParams)
        {
            var result = DialogResult.None;
            OnFormThread(() => result = dialogParams.ShowDialog(form));
            return result;
        }

        public DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            var result = DialogResult.None;
            OnFormThread(() => result = MessageBox.Show(form, text, caption, buttons, icon));
            return result;
        }

        public void ShowErrorInfoForm(string title, Exception exception)
        {
            OnFormThread(() => ErrorInfoForm.ShowException(title, exception, form));
        }

        public void Dispose()
        {
            if (!form.IsDisposed)
                OnFormThread(() => form.Close());
        }

        private Form CreateForm(string licencePostFix, string version)
        {
            var splash = new Form
                {
                    FormBorderStyle = FormBorderStyle.None,
                    StartPosition = FormStartPosition.CenterScreen,
                    ShowInTaskbar = true,
                    Text = "Отправка отчетности",
                    ClientSize = new Size(480, 300),
                    BackColor = SystemColors.Window
                };
            var picture = new PictureBox {Dock = DockStyle.Fill, Image = RegularImagesAccessor.Splash, SizeMode = PictureBoxSizeMode.CenterImage};
            var versionLabel = new Label {Dock = DockStyle.Bottom, Height = 20, TextAlign = ContentAlignment.MiddleRight, Text = ("Версия " + version + " " + licencePostFix).Trim()};
            operationLabel = new Label {Dock = DockStyle.Bottom, Height = 24, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(8, 0, 0, 0)};
            splash.Controls.Add(picture);
            splash.Controls.Add(operationLabel);
            splash.Controls.Add(versionLabel);
            return splash;
        }

        private void OnFormThread(Action action)
        {
            if (form.IsDisposed || !form.IsHandleCreated)
                action();
            else if (form.InvokeRequired)
                form.Invoke(action);
            else
                action();
        }

        private Label operationLabel;
        private readonly Form form;
    }
}
