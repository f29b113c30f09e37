/*
 * Picks the exception handler for a failed document addition, either from the document type or
 * from the command that did the adding. Only the FNS and PFR kinds get their own handler, and
 * every other kind falls back to the FNS handler.
 */
using System;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.ReportsSender.AddReports.Commands;

namespace TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers
{
    public class AddDocumentExceptionHandlerSelector : IAddDocumentExceptionHandlerSelector
    {
        public AddDocumentExceptionHandlerSelector(
            [NotNull] IAddFnsReportDocumentExceptionHandler fnsReportDocumentExceptionHandler,
            [NotNull] IAddPfrReportDocumentExceptionHandler pfrReportDocumentExceptionHandler)
        {
            this.fnsReportDocumentExceptionHandler = fnsReportDocumentExceptionHandler ?? throw new ArgumentNullException(nameof(fnsReportDocumentExceptionHandler));
            this.pfrReportDocumentExceptionHandler = pfrReportDocumentExceptionHandler ?? throw new ArgumentNullException(nameof(pfrReportDocumentExceptionHandler));
        }

        public IAddDocumentExceptionHandler SelectFor(DCType dcType)
        {
            switch (dcType)
            {
            case DCType.FnsReport:
                return fnsReportDocumentExceptionHandler;
            case DCType.PfrReport:
                return pfrReportDocumentExceptionHandler;
            // Every type other than FnsReport and PfrReport lands here, ReportSFR included.
            default:
                return GetDefault();
            }
        }

        public IAddDocumentExceptionHandler SelectFor(IAddDCCommand addDcCommand)
        {
            // Only the command lookup checks for null, because DCType is a value type.
            if (addDcCommand == null)
                throw new ArgumentNullException(nameof(addDcCommand));

            // A type pattern such as "case X _" also matches subclasses of X. Any other command,
            // such as AddSfrDCCommand, falls to the default.
            switch (addDcCommand)
            {
            case AddFnsReportDCCommand _:
                return fnsReportDocumentExceptionHandler;
            case AddPfrReportDCCommand _:
                return pfrReportDocumentExceptionHandler;
            default:
                return GetDefault();
            }
        }

        /// <summary>
        /// The fallback is the FNS handler, so both SelectFor overloads always return a non-null
        /// handler.
        /// </summary>
        private IAddDocumentExceptionHandler GetDefault()
        {
            return fnsReportDocumentExceptionHandler;
        }

        private readonly IAddFnsReportDocumentExceptionHandler fnsReportDocumentExceptionHandler;
        private readonly IAddPfrReportDocumentExceptionHandler pfrReportDocumentExceptionHandler;
    }
}
