/*
 * Handles AddDocumentException for PFR report docflows by passing it through an ordered chain of
 * PFR-specific handlers. Both public entry points ignore docflows that are not IPFRReportDC by
 * returning false, and they differ only in the firstAttempt flag passed down. The chain runs as an
 * action through the injected wrapper's CreateSafely, the same path RunDcCommand uses, and each
 * handler also receives the PFR core.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers.Pfr;

namespace TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers
{
    public class AddPfrReportDocumentExceptionHandler : IAddPfrReportDocumentExceptionHandler
    {
        private readonly IAddPfrReportDCWrapper addPfrReportDcWrapper;
        private readonly IPfrCore pfrCore;
        private readonly IPfrAddDocumentExceptionsHandler[] addDocumentExceptionsHandlers;

        public AddPfrReportDocumentExceptionHandler([NotNull] IAddPfrReportDCWrapper addPfrReportDcWrapper,
                                                    [NotNull] IPfrCore pfrCore,
                                                    [NotNull] IPfrAddDocumentExceptionsHandler[] addDocumentExceptionsHandlers)
        {
            this.addPfrReportDcWrapper = addPfrReportDcWrapper ?? throw new ArgumentNullException(nameof(addPfrReportDcWrapper));
            this.pfrCore = pfrCore ?? throw new ArgumentNullException(nameof(pfrCore));
            this.addDocumentExceptionsHandlers = addDocumentExceptionsHandlers ?? throw new ArgumentNullException(nameof(addDocumentExceptionsHandlers));
        }

        public void RunDcCommand([NotNull] Action create)
        {
            if (create == null)
                throw new ArgumentNullException(nameof(create));

            addPfrReportDcWrapper.CreateSafely(create);
        }

        /// <summary>
        /// First pass for an exception. RetryHandleDocumentException takes the same path with
        /// firstAttempt false, so handlers can tell a first pass from a repeat.
        /// </summary>
        public bool TryHandleDocumentException(IDC dc, AddDocumentException exception)
        {
            var pfrReportDc = dc as IPFRReportDC;
            if (pfrReportDc == null)
                return false;
            return TryHandleDocumentExceptionWrapped(pfrReportDc, exception, firstAttempt : true);
        }

        public bool RetryHandleDocumentException(IDC dc, AddDocumentException exception)
        {
            var pfrReportDc = dc as IPFRReportDC;
            if (pfrReportDc == null)
                return false;
            return TryHandleDocumentExceptionWrapped(pfrReportDc, exception, firstAttempt : false);
        }

        /// <summary>
        /// The result comes out through a captured local. If the wrapper never runs the action, or
        /// the action ends before the assignment, the method returns the initial false.
        /// </summary>
        private bool TryHandleDocumentExceptionWrapped(IPFRReportDC pfrReportDc, AddDocumentException exception, bool firstAttempt)
        {
            var handledSuccessfully = false;
            RunDcCommand(() => { handledSuccessfully = TryHandleInternal(pfrReportDc, exception, firstAttempt); });
            return handledSuccessfully;
        }

        /// <summary>
        /// Any stops at the first handler that returns true, so later handlers are not called; an
        /// empty handler array yields false.
        /// </summary>
        private bool TryHandleInternal(IPFRReportDC pfrReportDc, AddDocumentException exception, bool firstAttempt)
        {
            return addDocumentExceptionsHandlers.Any(handler => handler.Handle(pfrReportDc, exception, firstAttempt, pfrCore));
        }
    }
}
