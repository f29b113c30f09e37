/*
 * Maps the common UI statuses of a circulation to status icons and hands that map to the
 * ImageProvider base. DCListFssDCPresentation passes this provider to its list base. Because the
 * map is static, all instances share one dictionary.
 */
#region

using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.ReportsSender.Images;
using TelnoVik.LIT.ReportsSender.Views;

#endregion

namespace TelnoVik.LIT.ReportsSender.Presentation.Fss
{
    internal class FssImageProvider : ImageProvider
    {
        public FssImageProvider()
            : base(imagesMap)
        {
        }

        /// <summary>
        /// The static initializer runs before any constructor, so base(imagesMap) never receives
        /// null. Eight statuses are mapped, and Processed and NotProcessed reuse the positive and
        /// negative protocol-filter icons.
        /// </summary>
        [NotNull]
        private static readonly Dictionary<DCUIStatus, IImageAccessor> imagesMap = new Dictionary<DCUIStatus, IImageAccessor>
            {
                {CommonDCUIStatuses.New, ReportsSenderImagesAccessor.StatusUnprocessed},
                {CommonDCUIStatuses.CheckedErrors, ReportsSenderImagesAccessor.StatusCheckedErrors},
                {CommonDCUIStatuses.CheckedWarnings, ReportsSenderImagesAccessor.StatusCheckedWarnings},
                {CommonDCUIStatuses.CheckedOK, ReportsSenderImagesAccessor.StatusCheckedOK},
                {CommonDCUIStatuses.Sent, ReportsSenderImagesAccessor.StatusSending},
                {CommonDCUIStatuses.Delivered, ReportsSenderImagesAccessor.StatusSendWithReceipt},
                {CommonDCUIStatuses.Processed, ReportsSenderImagesAccessor.ProtocolFilterPositive},
                {CommonDCUIStatuses.NotProcessed, ReportsSenderImagesAccessor.ProtocolFilterNegative}
            };
    }
}
