/*
 * Fixed RGB colors for toolbar drawing; the three-argument FromArgb makes each color fully opaque,
 * with alpha 255.
 */
using System.Drawing;

namespace TelnoVik.LIT.ReportsSender.Images.toolBar
{
    public static class ToolBarColor
    {
        public static readonly Color ButtonBackground = Color.FromArgb(216, 230, 242);
        public static readonly Color ButtonBorder = Color.FromArgb(192, 220, 243);
        /// <summary>
        /// This is also the glyph color for the font-drawn icons in ToolBarImagesAccessor.
        /// </summary>
        public static readonly Color ActiveButtonImage = Color.FromArgb(0, 140, 209);
        public static readonly Color InactiveButtonImage = Color.FromArgb(114, 114, 114);
    }
}
