/*
 * Builds closed GraphicsPath outlines of a rectangle with all corners, only the right corners or
 * only the left corners rounded. Each method adds corner arcs and straight edges clockwise from
 * the top-left. GraphicsPath joins each new segment to the previous end point, and CloseFigure
 * links the last point back to the first.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

namespace TelnoVik.LIT.ReportsSender.Tools.Gui
{
    public class RoundedPathProvider
    {
        public static GraphicsPath GetRoundedRectangle(RectangleF rectangle, int radius)
        {
            // The radius argument is the width and height of each corner arc's bounding box, so an
            // arc reaches half of it from the corner. Example with rectangle (0, 0, 100, 40) and
            // radius 10: the half is 5, the top-left arc sits in box (0, 0, 10, 10), and the top
            // edge runs from x=5 to x=95.
            var xyCrossbreed = radius / 2f;
            var graphicsPath = new GraphicsPath();
            graphicsPath.StartFigure();
            graphicsPath.AddArc(rectangle.X, rectangle.Y, radius, radius, 180, 90);
            graphicsPath.AddLine(rectangle.X + xyCrossbreed, rectangle.Y, rectangle.Width - xyCrossbreed, rectangle.Y);
            graphicsPath.AddArc(rectangle.X + rectangle.Width - radius, rectangle.Y, radius, radius, 270, 90);
            graphicsPath.AddLine(rectangle.Width, rectangle.Y + xyCrossbreed, rectangle.Width, rectangle.Height - xyCrossbreed);
            graphicsPath.AddArc(rectangle.X + rectangle.Width - radius, rectangle.Y + rectangle.Height - radius, radius, radius, 0, 90);
            graphicsPath.AddLine(rectangle.Width - xyCrossbreed, rectangle.Height, rectangle.X + xyCrossbreed, rectangle.Height);
            graphicsPath.AddArc(rectangle.X, rectangle.Y + rectangle.Height - radius, radius, radius, 90, 90);
            graphicsPath.AddLine(rectangle.X, rectangle.Height - xyCrossbreed, rectangle.X, rectangle.Y + xyCrossbreed);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }

        public static GraphicsPath GetRightRoundedRectangle(RectangleF rectangle, int radius)
        {
            var xyCrossbreed = radius / 2f;
            var graphicsPath = new GraphicsPath();
            graphicsPath.StartFigure();
            graphicsPath.AddLine(rectangle.X, rectangle.Y, rectangle.Width - xyCrossbreed, rectangle.Y);
            // The right edge is not added explicitly. It comes from the automatic join between the
            // end of the top-right arc and the start of the bottom-right arc.
            graphicsPath.AddArc(rectangle.X + rectangle.Width - radius, rectangle.Y, radius, radius, 270, 90);
            graphicsPath.AddArc(rectangle.X + rectangle.Width - radius, rectangle.Y + rectangle.Height - radius, radius, radius, 0, 90);
            graphicsPath.AddLine(rectangle.Width - xyCrossbreed, rectangle.Height, rectangle.X, rectangle.Height);
            graphicsPath.AddLine(rectangle.X, rectangle.Height, rectangle.X, rectangle.Y);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }

        public static GraphicsPath GetLeftRoundedRectangle(RectangleF rectangle, int radius)
        {
            var xyCrossbreed = radius / 2f;
            var graphicsPath = new GraphicsPath();
            graphicsPath.StartFigure();
            graphicsPath.AddArc(rectangle.X, rectangle.Y, radius, radius, 180, 90);
            graphicsPath.AddLine(rectangle.X + xyCrossbreed, rectangle.Y, rectangle.Width, rectangle.Y);
            // The right side keeps square corners: one straight line down the full height.
            graphicsPath.AddLine(rectangle.Width, rectangle.Y, rectangle.Width, rectangle.Height);
            graphicsPath.AddLine(rectangle.Width - xyCrossbreed, rectangle.Height, rectangle.X + xyCrossbreed, rectangle.Height);
            graphicsPath.AddArc(rectangle.X, rectangle.Y + rectangle.Height - radius, radius, radius, 90, 90);
            graphicsPath.AddLine(rectangle.X, rectangle.Height - xyCrossbreed, rectangle.X, rectangle.Y + xyCrossbreed);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
    }
}
