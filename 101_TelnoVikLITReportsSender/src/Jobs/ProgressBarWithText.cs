/*
 * A progress bar that draws its Text centred over the bar after normal painting, and repaints
 * whenever the text changes.
 */
#region

using System.Drawing;
using System.Windows.Forms;

#endregion

namespace TelnoVik.LIT.ReportsSender.Jobs
{
    internal class ProgressBarWithText : ProgressBar
    {
        public ProgressBarWithText()
        {
            ForeColor = Color.FromArgb(0, 7, 217, 42);
            TextChanged += (sender, args) => { Invalidate(); };
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // 0x000F is WM_PAINT. Drawing after the base handler puts the text on top of the bar,
            // and empty text draws nothing.
            if (m.Msg == 0x000F)
            {
                if (string.IsNullOrEmpty(Text))
                    return;
                using (Graphics graphics = CreateGraphics())
                    graphics.DrawString(Text, Font, SystemBrushes.ControlText, GetStartPoint(graphics));
            }
        }

        private Point GetStartPoint(Graphics graphics)
        {
            // The offset is half the spare size, and never below 0. A 100 by 16 bar with 40 by 13
            // text gives x 30 and y 0, and wider text starts at the left edge.
            Size textSize = Size - graphics.MeasureString(Text, Font).ToSize();
            int pointX = System.Math.Max(textSize.Width / 2, 0);
            int pointY = System.Math.Max(textSize.Height / 2 - 1, 0);
            return new Point(pointX, pointY);
        }
    }
}
