/*
 * Modal, borderless wait window that starts a long-running command when it loads. It receives the
 * outcome through the base RunLongCommand callback. On ResultStatus.OK it stores the result in
 * CommandResult. On Cancelled or Error it sets DialogResult to Cancel and closes itself.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using TelnoVik.LIT.KELite.Tools.Commands;
    using TelnoVik.LIT.ReportsSender.Configurator;
    using TelnoVik.LIT.ReportsSender.Tools;

    public class WaitForm<T> : WithCommandForm<T>
    {
        private readonly CommandWithResult<T> command;
        private IContainer components;

        public WaitForm(CommandWithResult<T> command)
        {
            this.command = command;
            this.InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The error caption is "Произошла ошибка". The remaining arguments are passed as an
            // empty string and false.
            this.RunLongCommand(this.command, (showSuccess, resultStatus, result) =>
            {
                switch (resultStatus)
                {
                    case ResultStatus.OK:
                        this.CommandResult = result;
                        break;
                    case ResultStatus.Cancelled:
                    case ResultStatus.Error:
                        this.DialogResult = DialogResult.Cancel;
                        this.Close();
                        break;
                }
            }, "Произошла ошибка", "", false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The background colour equals the TransparencyKey, so the form surface is drawn
        /// transparent. ControlBox is false, which hides the close button, so the form is closed
        /// from code.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(192, 255, 192);
            this.ClientSize = new Size(306, 130);
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "WaitForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.TransparencyKey = Color.FromArgb(192, 255, 192);
            ResumeLayout(false);
            PerformLayout();
        }
    }

    public class WaitResult
    {
        public bool IsOk { get; set; }
    }
}
