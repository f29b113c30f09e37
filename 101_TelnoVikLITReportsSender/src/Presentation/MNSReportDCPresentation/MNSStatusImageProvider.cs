/*
 * Supplies status icons for FNS report circulations by handing a fixed map from UI status to image
 * accessor to the ImageProvider base.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.ReportsSender.Images;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation.MNSReportDCPresentation
{
    internal class MNSStatusImageProvider : ImageProvider
    {
        public MNSStatusImageProvider()
            : base(imagesMap)
        {
        }

        /// <summary>
        /// Static and shared by every instance. Static initialization finishes before any
        /// constructor runs, so the base receives the filled map even though the field is declared
        /// after the constructor. Processed, ProcessedWarning, NotProcessed and NonFormalProtocol
        /// reuse the protocol filter icons rather than the status icons.
        /// </summary>
        [NotNull]
        private static readonly Dictionary<TelnoVik.LIT.KELite.Core.Data.DCUIStatus, IImageAccessor> imagesMap = new Dictionary
            <TelnoVik.LIT.KELite.Core.Data.DCUIStatus, IImageAccessor>
            {
                {CommonDCUIStatuses.New, ReportsSenderImagesAccessor.StatusUnprocessed},
                {CommonDCUIStatuses.CheckProcessing, ReportsSenderImagesAccessor.StatusChecking},
                {CommonDCUIStatuses.CheckedErrors, ReportsSenderImagesAccessor.StatusCheckedErrors},
                {CommonDCUIStatuses.CheckedWarnings, ReportsSenderImagesAccessor.StatusCheckedWarnings},
                {CommonDCUIStatuses.CheckedOK, ReportsSenderImagesAccessor.StatusCheckedOK},
                {CommonDCUIStatuses.Sent, ReportsSenderImagesAccessor.StatusSending},
                {CommonDCUIStatuses.Delivered, ReportsSenderImagesAccessor.StatusSendWithReceipt},
                {CommonDCUIStatuses.Processed, ReportsSenderImagesAccessor.ProtocolFilterPositive},
                {CommonDCUIStatuses.ProcessedWarning, ReportsSenderImagesAccessor.ProtocolFilterPositiveWarning},
                {CommonDCUIStatuses.NotProcessed, ReportsSenderImagesAccessor.ProtocolFilterNegative},
                {CommonDCUIStatuses.NonFormalProtocol, ReportsSenderImagesAccessor.ProtocolFilterNonFormal},
            };
    }
}
