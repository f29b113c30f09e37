/*
 * Exposes .ico resources for the first, second and third DC stages in color variants, each as an
 * accessor from ImageAccessorFactory. The lookup is keyed by this class's type and the file name.
 * Every property calls the factory again on each read rather than storing a result, so whatever
 * reuse happens is up to the factory.
 */
using TelnoVik.LIT.Core.Annotations;
using TelnoVik.LIT.KELite.Core.Tool;

namespace TelnoVik.LIT.ReportsSender.Images.dcStages
{
    internal static class DCStagesImages
    {
        internal static IImageAccessor FirstGreen { get { return Create("1_green.ico"); } }
        internal static IImageAccessor FirstGray { get { return Create("1_grey.ico"); } }
        internal static IImageAccessor FirstRed { get { return Create("1_red.ico"); } }
        internal static IImageAccessor FirstYellow { get { return Create("1_yellow.ico"); } }

        internal static IImageAccessor SecondGreen { get { return Create("2_green.ico"); } }
        internal static IImageAccessor SecondGray { get { return Create("2_grey.ico"); } }
        /// <summary>
        /// Only the second and third stages have a light gray variant, and the second stage has no
        /// yellow one.
        /// </summary>
        internal static IImageAccessor SecondGrayLight { get { return Create("2_greylight.ico"); } }
        internal static IImageAccessor SecondRed { get { return Create("2_red.ico"); } }

        internal static IImageAccessor ThirdGreen { get { return Create("3_green.ico"); } }
        internal static IImageAccessor ThirdGray { get { return Create("3_grey.ico"); } }
        internal static IImageAccessor ThirdGrayLight { get { return Create("3_greylight.ico"); } }
        internal static IImageAccessor ThirdRed { get { return Create("3_red.ico"); } }
        internal static IImageAccessor ThirdYellow { get { return Create("3_yellow.ico"); } }

        [NotNull]
        private static IImageAccessor Create([NotNull] string imageName)
        {
            // Passes this class's type together with the file name, so the bare file name is
            // enough to pick the icon.
            return ImageAccessorFactory.Get(typeof(DCStagesImages), imageName);
        }
    }
}
