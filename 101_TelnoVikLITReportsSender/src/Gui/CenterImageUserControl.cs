using System.Drawing;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    /// <summary>
    /// Shows its image in the middle of its area at the image's own size, scaled down (keeping its
    /// proportions) only when the area is smaller.
    /// </summary>
    public class CenterImageUserControl : UserControl
    {
        public CenterImageUserControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        }

        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (image == null || ClientSize.Width <= 0 || ClientSize.Height <= 0)
                return;
            var scale = System.Math.Min(1f, System.Math.Min((float)ClientSize.Width / image.Width, (float)ClientSize.Height / image.Height));
            var width = (int)(image.Width * scale);
            var height = (int)(image.Height * scale);
            e.Graphics.DrawImage(image, (ClientSize.Width - width) / 2, (ClientSize.Height - height) / 2, width, height);
        }

        private Image image;
    }
}
