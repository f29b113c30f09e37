using System;
using System.Collections.Generic;
using System.Drawing;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Tool;

namespace TelnoVik.LIT.ReportsSender.Presentation
{
    /// <summary>The small icon of each status of a kind of docflow, as its map gives it; a status not in the map has a blank icon.</summary>
    public class ImageProvider
    {
        public ImageProvider([NotNull] IDictionary<DCUIStatus, IImageAccessor> imagesMap)
        {
            this.imagesMap = imagesMap ?? throw new ArgumentNullException(nameof(imagesMap));
        }

        [NotNull]
        public Image GetImage([NotNull] DCUIStatus status)
        {
            return imagesMap.TryGetValue(status, out var accessor) ? accessor.Small : blank;
        }

        private static readonly Image blank = new Bitmap(16, 16);
        private readonly IDictionary<DCUIStatus, IImageAccessor> imagesMap;
    }
}
