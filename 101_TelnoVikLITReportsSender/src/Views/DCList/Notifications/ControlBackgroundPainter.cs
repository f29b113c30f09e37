/*
 * Fills a table cell's bounds with a solid color as a left-rounded, plain or right-rounded shape,
 * with the rounded paths coming from RoundedPathProvider. Each method turns on anti-aliasing for
 * its fill and then sets smoothing to Default rather than restoring the caller's previous mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using TelnoVik.LIT.ReportsSender.Tools.Gui;

namespace TelnoVik.LIT.ReportsSender.Views.DCList.Notifications
{
    public static class ControlBackgroundPainter
    {
        public static void DrawCellBackgroundLeftRounded(Rectangle cellBounds, int radius, Graphics graphics, Color color)
        {
            // The bounds are used unshifted here, so the left-rounded piece stays within its own
            // cell.
            using (var path = RoundedPathProvider.GetLeftRoundedRectangle(new RectangleF(cellBounds.X, cellBounds.Y, cellBounds.Width, cellBounds.Height), radius))
            using (var brush = new SolidBrush(color)) 
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.FillPath(brush, path);
                graphics.SmoothingMode = SmoothingMode.Default;
            }
        }

        public static void DrawCellBackgroundRectangle(Rectangle cellBounds, Graphics graphics, Color color)
        {
            // Starts one pixel left and is one pixel wider, overlapping the previous cell: bounds
            // (10,0,50,20) become (9,0,51,20), keeping the right edge at 60.
            var rectF = new RectangleF(cellBounds.X - 1, cellBounds.Y, cellBounds.Width + 1, cellBounds.Height);

            using (var brush = new SolidBrush(color))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.FillRectangle(brush, rectF);
                graphics.SmoothingMode = SmoothingMode.Default;
            }
        }

        public static void DrawCellBackgroundRightRounded(Rectangle cellBounds, int radius, Graphics graphics, Color color)
        {
            // Widened leftward by one pixel, like the plain rectangle, before rounding the right
            // corners.
            using (var path = RoundedPathProvider.GetRightRoundedRectangle(new RectangleF(cellBounds.X - 1, cellBounds.Y, cellBounds.Width + 1, cellBounds.Height), radius))
            using (var brush = new SolidBrush(color)) 
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.FillPath(brush, path);
                graphics.SmoothingMode = SmoothingMode.Default;
            }
        }
    }
}
