/*
 * Maps letter statuses to their status images for the list. The dictionary is static, so every
 * instance passes the same map to the base ImageProvider. Only four statuses have entries:
 * incoming, not sent, sent and newsletter.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.ReportsSender.Images;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation.LetterDCPresentation
{
    internal class LetterStatusImageProvider : ImageProvider
    {
        public LetterStatusImageProvider()
            : base(imagesMap)
        {
        }

        [NotNull]
        private static readonly Dictionary<DCUIStatus, IImageAccessor> imagesMap =
            new Dictionary<DCUIStatus, IImageAccessor>
                {
                    {LetterDCStatuses.Incoming, ReportsSenderImagesAccessor.StatusIncoming},
                    {LetterDCStatuses.NotSended, ReportsSenderImagesAccessor.StatusNotSended},
                    {LetterDCStatuses.Sended, ReportsSenderImagesAccessor.StatusSended},
                    {LetterDCStatuses.NewsLetter, ReportsSenderImagesAccessor.NewsLetter}
                };
    }
}
