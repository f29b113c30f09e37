/*
 * Handles an FNS warning that the document's organization is invalid by reassigning the document's
 * organization. On the first attempt it first tries to fetch the organization named in the
 * warning, and if that fails the warning stays unhandled. Any other exception or warning type
 * gives false.
 */
using System;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;

namespace TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers.Fns
{
    public class FnsOrganizationMissingWarningHandler : IFnsOrganizationMissingWarningHandler
    {
        public FnsOrganizationMissingWarningHandler([NotNull] IFnsOrganizationRetriever fnsOrganizationRetriever)
        {
            this.fnsOrganizationRetriever = fnsOrganizationRetriever ?? throw new ArgumentNullException(nameof(fnsOrganizationRetriever));
        }

        public bool Handle([NotNull] IFns534ReportDC dc, [NotNull] AddDocumentException exception, bool isFirstAttempt, [NotNull] IFnsCore fnsCore)
        {
            if (dc == null) throw new ArgumentNullException(nameof(dc));
            if (exception == null) throw new ArgumentNullException(nameof(exception));
            if (fnsCore == null) throw new ArgumentNullException(nameof(fnsCore));

            var warningException = exception as AddDocumentWarningException;
            if (warningException == null)
                return false;
            if (warningException.WarningType != AddDocumentWarningType.InvalidOrganization)
                return false;
            // On a retry (isFirstAttempt false) the fetch is skipped and the reassignment runs at
            // once, since the organization is expected to have been fetched already.
            if (isFirstAttempt && !fnsOrganizationRetriever.RetrieveOrganization(warningException))
                return false;

            fnsCore.ReassignDCOrganization(dc);
            return true;
        }

        private readonly IFnsOrganizationRetriever fnsOrganizationRetriever;
    }
}
