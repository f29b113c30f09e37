/*
 * Supplies toolbar button images. Most are glyphs of the icon font from
 * ReportsSenderFontsAccessor, drawn in the active button color, and SendIt alone is an embedded
 * .ico resource. Each property asks ImageAccessorFactory for an accessor on every read, picking
 * the glyph by a one-character string.
 */
using System.Drawing;

using TelnoVik.LIT.Core.Annotations;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.ReportsSender.Fonts;

namespace TelnoVik.LIT.ReportsSender.Images.toolBar
{
    internal class ToolBarImagesAccessor
    {
        /// <summary>
        /// Reading ToolBarColor.ActiveButtonImage runs ToolBarColor's static initializer first, so
        /// this field gets the set color, not a default Color.
        /// </summary>
        private static readonly Color buttonsColor = ToolBarColor.ActiveButtonImage;

        /// <summary>
        /// Every font-based entry passes buttonsColor, so changing that one field recolors all of
        /// them together.
        /// </summary>
        internal static IImageAccessor Add { get { return CreateFromFont("\uE00D", buttonsColor); } }
        internal static IImageAccessor Delete { get { return CreateFromFont("\uE00E", buttonsColor); } }
        internal static IImageAccessor CheckIt { get { return CreateFromFont("\uE006", buttonsColor); } }
        /// <summary>
        /// This is the only entry not drawn from the font, so it keeps the colors stored in its
        /// icon file instead of using buttonsColor.
        /// </summary>
        internal static IImageAccessor SendIt { get { return Create("toolbar_sendIt.ico"); } }
        internal static IImageAccessor Deliver { get { return CreateFromFont("\uE029", buttonsColor); } }

        internal static IImageAccessor Archive { get { return CreateFromFont("\uE076", buttonsColor); } }
        /// <summary>
        /// Archive_In uses the same glyph and color as Archive, so the two images look identical.
        /// </summary>
        internal static IImageAccessor Archive_In { get { return CreateFromFont("\uE076", buttonsColor); } }
        internal static IImageAccessor Archive_Out { get { return CreateFromFont("\uE077", buttonsColor); } }

        internal static IImageAccessor Reply { get { return CreateFromFont("\uE07A", buttonsColor); } }
        internal static IImageAccessor Letter { get { return CreateFromFont("\uE078", buttonsColor); } }

        internal static IImageAccessor OrgDetails { get { return CreateFromFont("\uE019", buttonsColor); } }
        internal static IImageAccessor Feedback { get { return CreateFromFont("\uE070", buttonsColor); } }

        internal static IImageAccessor RequestPrintedForm { get { return CreateFromFont("\uE010", buttonsColor); } }

        internal static IImageAccessor Attachment { get { return CreateFromFont("\uE045", buttonsColor); } }

        internal static IImageAccessor Edit { get { return CreateFromFont("\uE00F", buttonsColor); } }

        [NotNull]
        private static IImageAccessor Create([NotNull] string imageName)
        {
            return ImageAccessorFactory.Get(typeof(ToolBarImagesAccessor), imageName);
        }

        [NotNull]
        private static IImageAccessor CreateFromFont([NotNull] string imageName, Color color)
        {
            // This makes the same factory call as the creator in Images.Accessors, without its
            // null check.
            return ImageAccessorFactory.Get(ReportsSenderFontsAccessor.KonturIconicFontAccessor, imageName, color);
        }
    }
}
