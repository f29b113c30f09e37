/*
 * Recovers from errors raised while adding an FNS 534 report document. It passes the document and
 * exception to an ordered array of FNS handlers. Each attempt runs inside the wrapper's
 * CreateSafely together with a user-facing hint. TryHandleDocumentException marks the first
 * attempt and RetryHandleDocumentException a later one, so a handler can skip work it has already
 * done. Documents of any other kind are refused with false.
 */
using System;
using System.Linq;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers.Fns;

namespace TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers
{
    public class AddFnsReportDocumentExceptionHandler : IAddFnsReportDocumentExceptionHandler
    {
        public AddFnsReportDocumentExceptionHandler(
            [NotNull] IAddFnsReportDCWrapper addFnsReportDCWrapper,
            [NotNull] IFnsCore fnsCore,
            [NotNull] IFnsAddDocumentExceptionsHandler[] addDocumentExceptionsHandlers)
        {
            this.addFnsReportDCWrapper = addFnsReportDCWrapper ?? throw new ArgumentNullException(nameof(addFnsReportDCWrapper));
            this.fnsCore = fnsCore ?? throw new ArgumentNullException(nameof(fnsCore));
            this.addDocumentExceptionsHandlers = addDocumentExceptionsHandlers ?? throw new ArgumentNullException(nameof(addDocumentExceptionsHandlers));
        }

        public void RunDcCommand(Action method)
        {
            // Every handler run goes through this wrapper, which is passed the fixed hint text to
            // use.
            addFnsReportDCWrapper.CreateSafely(method, "При проверке отчета информация по включенным пользователям будет обновлена, и отчет, возможно, удастся отправить.");
        }

        public bool TryHandleDocumentException(IDC dc, AddDocumentException exception)
        {
            // A DC that is null or not an FNS 534 report gives false, and no handler runs.
            var fnsReportDc = dc as IFns534ReportDC;
            if (fnsReportDc == null)
                return false;

            return TryHandleDocumentExceptionWrapped(fnsReportDc, exception, true);
        }

        public bool RetryHandleDocumentException(IDC dc, AddDocumentException exception)
        {
            var fnsReportDc = dc as IFns534ReportDC;
            if (fnsReportDc == null)
                return false;

            // Same path as the first try, but with firstAttempt false.
            return TryHandleDocumentExceptionWrapped(fnsReportDc, exception, false);
        }

        private bool TryHandleDocumentExceptionWrapped(IFns534ReportDC dc, AddDocumentException exception, bool firstAttempt)
        {
            // The lambda writes this captured local. It stays false unless the action runs and
            // some handler reports success.
            var handledSuccessfully = false;
            RunDcCommand(() =>
            {
                handledSuccessfully = TryHandleInternal(dc, exception, firstAttempt);
            });
            return handledSuccessfully;
        }

        private bool TryHandleInternal(IFns534ReportDC dc, AddDocumentException exception, bool firstAttempt)
        {
            // Any stops at the first handler that returns true, so the array order sets priority
            // and later handlers are not called.
            return addDocumentExceptionsHandlers.Any(handler => handler.Handle(dc, exception, firstAttempt, fnsCore));
        }

        private readonly IFnsCore fnsCore;
        private readonly IFnsAddDocumentExceptionsHandler[] addDocumentExceptionsHandlers;
        private readonly IAddFnsReportDCWrapper addFnsReportDCWrapper;
    }
}
