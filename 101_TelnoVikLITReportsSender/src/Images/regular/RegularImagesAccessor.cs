/*
 * Loads the splash PNG embedded beside this class into a new Bitmap each time Splash is read.
 */
using System;
using System.Drawing;

using TelnoVik.LIT.Core.Annotations;

namespace TelnoVik.LIT.ReportsSender.Images.regular
{
    internal class RegularImagesAccessor
    {
        [NotNull]
        internal static Image Splash
        {
            get { return Create("splash.png"); }
        }

        [NotNull]
        private static Image Create([NotNull] string imageName)
        {
            Type type = typeof(RegularImagesAccessor);
            // This uses the same namespace-scoped resource lookup as the program's other image
            // accessors.
            return new Bitmap(type.Assembly.GetManifestResourceStream(type, imageName));
        }
    }
}
