/*
 * Loads the FnsIcon, StatIcon and UnknownIcon PNG images embedded beside this class, returning a
 * new Bitmap on each property read.
 */
using System;
using System.Drawing;

using TelnoVik.LIT.Core.Annotations;

namespace TelnoVik.LIT.ReportsSender.Images.dcTypes
{
    internal class DCTypeImageAccessor
    {
        [NotNull]
        internal static Image FnsIcon
        {
            get { return Create("FnsIcon.png"); }
        }

        [NotNull]
        internal static Image StatIcon
        {
            get { return Create("StatIcon.png"); }
        }

        [NotNull]
        internal static Image UnknownIcon
        {
            get { return Create("UnknownIcon.png"); }
        }
        
        [NotNull]
        private static Image Create([NotNull] string imageName)
        {
            Type type = typeof(DCTypeImageAccessor);
            // The name resolves as this class's namespace plus the file name, and each call
            // returns a fresh Bitmap that belongs to the caller.
            return new Bitmap(type.Assembly.GetManifestResourceStream(type, imageName));
        }
    }
}
