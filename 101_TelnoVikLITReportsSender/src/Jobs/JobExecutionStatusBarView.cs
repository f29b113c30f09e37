/*
 * A status-strip item that shows a caption link, a progress bar with text and a small error icon
 * in one auto-sizing flow panel. A left click on the caption runs one action, and a left click on
 * the icon runs another. SignalError makes the icon blink for a while and then stay visible, and
 * HideErrorMark stops the blinking and hides the icon. The whole item starts hidden until
 * SetVisibility(true) is called.
 */
#region

using System;
using System.Drawing;
using System.Windows.Forms;

using TelnoVik.LIT.ReportsSender.Common.Action;
using TelnoVik.LIT.ReportsSender.Images;

#endregion

namespace TelnoVik.LIT.ReportsSender.Jobs
{
    internal class JobExecutionStatusBarView : ToolStripControlHost, IJobExecutionStatusBarView
    {
        public JobExecutionStatusBarView([NotNull] ActionBase showDeliveryDialogAction, Actions.MainFormAction showDeliveryDialogAtErrorTabAction)
            : base(new FlowLayoutPanel())
        {
            if (showDeliveryDialogAction == null)
                throw new ArgumentNullException("showDeliveryDialogAction");
            if (showDeliveryDialogAtErrorTabAction == null)
                throw new ArgumentNullException("showDeliveryDialogAtErrorTabAction");
            // Both the host and the panel auto-size, so the item grows and shrinks with the
            // caption text.
            AutoSize = true;

            Body.AutoSize = true;
            Body.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Body.FlowDirection = FlowDirection.LeftToRight;

            captionLabel = new LinkLabel
            {
                Parent = Body,
                AutoSize = true,
                Margin = Padding.Empty,
                TextAlign = ContentAlignment.BottomRight
            };
            captionLabel.LinkClicked += (s, e) =>
                {
                    if (e.Button == MouseButtons.Left)
                        showDeliveryDialogAction.Execute();
                };

            progressBar = new ProgressBarWithText
            {
                Parent = Body,
                Size = new Size(100, 16),
                Font = new Font(captionLabel.Font.FontFamily, captionLabel.Font.Size - 1.5f),
                Minimum = 0
            };

            // The icon sits in a fixed 16 by 16 panel, so hiding it while it blinks keeps its
            // space and the flow layout does not shift.
            Panel panel = new Panel
            {
                Parent = Body,
                Margin = new Padding(0, 3, 0, 3),
                Size = new Size(16, 16)
            };
            errorPicture = new PictureBox
            {
                Parent = panel,
                Dock = DockStyle.Fill,
                Margin = Padding.Empty,
                SizeMode = PictureBoxSizeMode.CenterImage,
                Image = ReportsSenderImagesAccessor.ErrorProvider.Small,
                Visible = false
            };
            errorPicture.MouseClick += (s, e) =>
                {
                    if (e.Button == MouseButtons.Left)
                        showDeliveryDialogAtErrorTabAction.Execute();
                };
            var errorToolTip = new ToolTip();
            errorToolTip.SetToolTip(errorPicture, "Есть ошибки");
            SetVisibility(false);

            // Every 500 ms tick toggles the icon. On the tenth tick the counter resets, the timer
            // stops and the icon is forced visible, so one signal gives about five seconds of
            // blinking that ends in a steady icon.
            int blinkCounter = 0;
            errorBlinkTimer = new Timer
            {
                Enabled = false,
                Interval = 500
            };
            errorBlinkTimer.Tick += (s, e) =>
                {
                    errorPicture.Visible = !errorPicture.Visible;
                    if (++blinkCounter % 10 == 0)
                    {
                        blinkCounter = 0;
                        errorBlinkTimer.Stop();
                        errorPicture.Visible = true;
                    }
                };
        }

        public void SetVisibility(bool visible)
        {
            Visible = visible;
        }

        public void HideErrorMark()
        {
            // The blink counter is not reset here, so if a blink is cut short at tick 4, the next
            // SignalError stops after the remaining 6 ticks.
            if (errorBlinkTimer.Enabled)
                errorBlinkTimer.Stop();
            errorPicture.Visible = false;
        }

        public void SignalError()
        {
            // Starting a timer that is already running does not reset the count, so repeated
            // errors during a blink do not lengthen it.
            errorBlinkTimer.Start();
        }

        private FlowLayoutPanel Body
        {
            get { return (FlowLayoutPanel)Control; }
        }

        public void UpdateProgress(int currentProgress, int maxProgress, string progressText)
        {
            progressBar.Maximum = maxProgress;
            // Value is clamped into 0..maxProgress, so current 7 with max 5 shows 5 and -2 shows
            // 0. Maximum is set first, so the clamp and the bar agree.
            progressBar.Value = Math.Min(maxProgress, Math.Max(0, currentProgress));
            progressBar.Text = progressText;
        }

        public void UpdateCaption(string caption)
        {
            captionLabel.Text = caption;
        }

        private readonly ProgressBarWithText progressBar;
        private readonly LinkLabel captionLabel;
        private readonly PictureBox errorPicture;
        private readonly Timer errorBlinkTimer;
    }
}
