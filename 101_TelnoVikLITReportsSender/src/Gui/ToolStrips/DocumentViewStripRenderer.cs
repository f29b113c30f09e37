/*
 * Draws tool strip buttons as joined flat segments with a vertical gradient and a grey border, and
 * leaves the grip, panel background and strip border unpainted. Button state picks the gradient:
 * pressed or checked first, then hover, otherwise the regular pair. Each button draws its top,
 * left and bottom edges. It adds a right edge only when no button sits directly to its right.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Gui.ToolStrips
{
    internal class DocumentViewStripRenderer : ToolStripRenderer
    {
        protected override void OnRenderButtonBackground(
            ToolStripItemRenderEventArgs e)
        {
            var button = e.Item as ToolStripButton;

            // Only ToolStripButton items get a background from this renderer.
            if (button == null) return;

            // Probes one pixel past the right edge. A button found there draws the shared divider
            // as its own left edge, so among three touching buttons only the last draws a right
            // edge.
            var rightNeighbour = button.Owner.GetItemAt(
                button.Bounds.Right + 1, button.Bounds.Y) as ToolStripButton;

            var begin = regularGradientBegin;
            var end = regularGradientEnd;

            if (button.Pressed || button.Checked)
            {
                begin = pressedGradientBegin;
                end = pressedGradientEnd;
            }
            else if (button.Selected)
            {
                begin = selectedGradientBegin;
                end = selectedGradientEnd;
            }

            var g = e.Graphics;
            // Painting uses item coordinates, so the rectangle starts at the origin.
            var bounds = new Rectangle(Point.Empty, e.Item.Size);

            using (Brush brush = new LinearGradientBrush(
                bounds, begin, end, LinearGradientMode.Vertical))
            {
                g.FillRectangle(brush, bounds);
            }

            var x = bounds.X;
            var y = bounds.Y;
            // One is subtracted so the lines land on the last pixel row and column inside the
            // item.
            var right = bounds.Right - 1;
            var bottom = bounds.Bottom - 1;

            var pen = new Pen(borderColor);
            g.DrawLine(pen, x, y, right, y);
            g.DrawLine(pen, x, y, x, bottom);
            g.DrawLine(pen, x, bottom, right, bottom);

            if (rightNeighbour == null)
                g.DrawLine(pen, right, y, right, bottom);
        }

        /// <summary>
        /// These empty overrides keep the grip, panel background and strip border from being drawn.
        /// </summary>
        protected override void OnRenderGrip(ToolStripGripRenderEventArgs e)
        {
        }

        protected override void OnRenderToolStripPanelBackground(
            ToolStripPanelRenderEventArgs e)
        {
        }

        protected override void OnRenderToolStripBorder(
            ToolStripRenderEventArgs e)
        {
        }

        private static readonly Color borderColor =
            Color.FromArgb(172, 172, 172);

        private static readonly Color regularGradientBegin =
            Color.FromArgb(240, 240, 240);

        private static readonly Color regularGradientEnd =
            Color.FromArgb(230, 230, 230);

        /// <summary>
        /// The pressed pair is lighter than the regular pair, and the hover pair is darker.
        /// </summary>
        private static readonly Color pressedGradientBegin =
            Color.FromArgb(250, 250, 250);

        private static readonly Color pressedGradientEnd =
            Color.FromArgb(240, 240, 240);

        private static readonly Color selectedGradientBegin =
            Color.FromArgb(230, 230, 230);

        private static readonly Color selectedGradientEnd =
            Color.FromArgb(220, 220, 220);
    }
}
