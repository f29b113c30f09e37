using System.Drawing;
using System.Linq;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.Gui.CueTextBox
{
    /// <summary>
    /// Owner-drawn lists write their items with it: the text on one line, cut with an ellipsis when it does not fit, and
    /// each place where the searched text stands (any case) framed in the mark brush.
    /// </summary>
    public static class GraphicsExtensions
    {
        /// <summary>At most this many places are framed (the most a text measurement takes at once).</summary>
        private const int maxMarks = 32;

        public static void SmartDrawString(this Graphics graphics, string text, Font font, Brush brush, RectangleF bounds, string marked, Brush markBrush)
        {
            text = text ?? "";
            using (var format = new StringFormat(StringFormatFlags.NoWrap) {LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter})
            {
                graphics.DrawString(text, font, brush, bounds, format);
                if (string.IsNullOrEmpty(marked))
                    return;
                var ranges = text.AllIndexOf(marked, System.StringComparison.CurrentCultureIgnoreCase).Take(maxMarks)
                                 .Select(index => new CharacterRange(index, marked.Length)).ToArray();
                if (ranges.Length == 0)
                    return;
                format.SetMeasurableCharacterRanges(ranges);
                using (var pen = new Pen(markBrush))
                    foreach (var region in graphics.MeasureCharacterRanges(text, font, bounds, format))
                        using (region)
                        {
                            var mark = region.GetBounds(graphics);
                            graphics.DrawRectangle(pen, mark.X, mark.Y, mark.Width - 1, mark.Height - 1);
                        }
            }
        }
    }
}
