/*
 * Supplies the status icons for the FNS ION list by passing a static table, from circulation
 * status to image accessor, to the base ImageProvider whenever an instance is created.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION;
using TelnoVik.LIT.KELite.Core.Tool;
using TelnoVik.LIT.ReportsSender.Images;
using TelnoVik.LIT.ReportsSender.Views;

namespace TelnoVik.LIT.ReportsSender.Presentation.IONReportDCPresentation
{
    internal class FnsIonStatusImageProvider : ImageProvider
    {
        public FnsIonStatusImageProvider() : base(imagesMap)
        {
        }

        /// <summary>
        /// Being static readonly, the table is initialized before any instance is constructed, so
        /// it is ready when the constructor hands it to the base class. Every instance shares this
        /// one dictionary. It lists eight statuses, and Rejected reuses the CheckedErrors icon.
        /// </summary>
        [NotNull]
        private static readonly Dictionary<DCUIStatus, IImageAccessor> imagesMap =
            new Dictionary<DCUIStatus, IImageAccessor>
                {
                    { FnsIonDCStatuses.Unprocessed, ReportsSenderImagesAccessor.StatusUnprocessed },
                    { FnsIonDCStatuses.CheckedErrors, ReportsSenderImagesAccessor.StatusCheckedErrors },
                    { FnsIonDCStatuses.CheckedWarnings, ReportsSenderImagesAccessor.StatusCheckedWarnings },
                    { FnsIonDCStatuses.CheckedOK, ReportsSenderImagesAccessor.StatusCheckedOK },
                    { FnsIonDCStatuses.Send, ReportsSenderImagesAccessor.StatusSending },
                    { FnsIonDCStatuses.Delivered, ReportsSenderImagesAccessor.StatusSendWithReceipt },
                    { FnsIonDCStatuses.Response, ReportsSenderImagesAccessor.ServiceCheckedAll },
                    { FnsIonDCStatuses.Rejected, ReportsSenderImagesAccessor.StatusCheckedErrors },
                };
    }
}
