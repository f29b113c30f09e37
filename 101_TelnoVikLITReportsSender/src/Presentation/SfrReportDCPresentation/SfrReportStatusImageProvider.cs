/*
 * Supplies the status icons for the SFR report list. A single static map from common UI status to
 * image accessor covers eight statuses and is handed to the ImageProvider base class. Because the
 * map is static, every instance shares it.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Images;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation.SfrReportDCPresentation
{
    public class SfrReportStatusImageProvider : ImageProvider
    {
        public SfrReportStatusImageProvider()
            : base(imagesMap)
        {
        }

        #region Static members

        /// <summary>
        /// A static field initializer runs before the first instance is built, so the base
        /// constructor call already sees a filled map. The collection initializer calls
        /// Dictionary.Add for each entry, so listing the same status twice throws when the type is
        /// first used.
        /// </summary>
        [NotNull]
        private static readonly IDictionary<DCUIStatus, IImageAccessor> imagesMap =
            new Dictionary< DCUIStatus, IImageAccessor>
                {
                    {CommonDCUIStatuses.New, ReportsSenderImagesAccessor.StatusUnprocessed},
                    {CommonDCUIStatuses.CheckedErrors, ReportsSenderImagesAccessor.StatusCheckedErrors},
                    {CommonDCUIStatuses.CheckedWarnings, ReportsSenderImagesAccessor.StatusCheckedWarnings},
                    {CommonDCUIStatuses.CheckedOK, ReportsSenderImagesAccessor.StatusCheckedOK},
                    {CommonDCUIStatuses.Sent,  ReportsSenderImagesAccessor.StatusSending},
                    {CommonDCUIStatuses.Delivered, ReportsSenderImagesAccessor.StatusSendWithReceipt},
                    {CommonDCUIStatuses.Processed, ReportsSenderImagesAccessor.ProtocolFilterPositive},
                    {CommonDCUIStatuses.NotProcessed, ReportsSenderImagesAccessor.ProtocolFilterNegative},
                };

        #endregion
    }
}
