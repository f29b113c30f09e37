/*
 * Builds an image accessor that draws one glyph of the icon font from ReportsSenderFontsAccessor
 * in the given color.
 */
using System;
using System.Drawing;

using TelnoVik.LIT.Core.Annotations;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.ReportsSender.Fonts;

namespace TelnoVik.LIT.ReportsSender.Images.Accessors
{
    public static class KonturIconicImageAccessorCreator
    {
        [NotNull]
        public static IImageAccessor Create([NotNull] string imageName, Color color)
        {
            // A null name fails here with an ArgumentNullException naming imageName, before the
            // factory is reached.
            if(imageName == null)
            {
                throw new ArgumentNullException("imageName");
            }
            return ImageAccessorFactory.Get(ReportsSenderFontsAccessor.KonturIconicFontAccessor, imageName, color);
        }
    }
}
