/*
 * Loads the animated loading GIF embedded in this assembly as a Bitmap.
 */
using System;
using System.Drawing;

using TelnoVik.LIT.Core.Annotations;

namespace TelnoVik.LIT.ReportsSender.Images.animated
{
    internal class AnimatedImagesAccessor
    {
        [NotNull]
        internal static Image GreenLoading
        {
            // A new Bitmap is built on every read, so each caller gets its own instance.
            get { return Create("greenLoading.gif"); }
        }

        [NotNull]
        private static Image Create([NotNull] string imageName)
        {
            Type type = typeof(AnimatedImagesAccessor);
            // The type-scoped overload prefixes the file name with this type's namespace to form
            // the resource name.
            return new Bitmap(type.Assembly.GetManifestResourceStream(type, imageName));
        }
    }
}
