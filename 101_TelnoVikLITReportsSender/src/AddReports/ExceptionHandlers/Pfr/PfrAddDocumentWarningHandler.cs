/*
 * Handles PFR addition warnings of the InvalidOrganization or OtherNotCritical type by reassigning
 * the report's organization, passing true to the core. On the first attempt it first asks the PFR
 * retriever to fetch the organization named in the warning, and it gives up if that returns false.
 * Errors and other warning types give false.
 */
using System;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;

namespace TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers.Pfr
{
    public class PfrAddDocumentWarningHandler : IPfrAddDocumentWarningHandler
    {
        public PfrAddDocumentWarningHandler([NotNull] IPfrOrganizationRetriever pfrOrganizationRetriever)
        {
            this.pfrOrganizationRetriever = pfrOrganizationRetriever ?? throw new ArgumentNullException(nameof(pfrOrganizationRetriever));
        }

        public bool Handle(IPFRReportDC pfrReportDc, AddDocumentException exception, bool isFirstAttempt, IPfrCore pfrCore)
        {
            if (pfrReportDc == null) throw new ArgumentNullException(nameof(pfrReportDc));
            if (exception == null) throw new ArgumentNullException(nameof(exception));
            if (pfrCore == null) throw new ArgumentNullException(nameof(pfrCore));

            var warningException = exception as AddDocumentWarningException;
            if (warningException == null)
                return false;
            if (!IsSuitableWarning(warningException))
                return false;
            // On a retry the fetch is skipped and the reassignment runs directly.
            if (isFirstAttempt && !pfrOrganizationRetriever.RetrieveOrganization(warningException))
                return false;

            pfrCore.ReassignDCOrganization(pfrReportDc, true);
            return true;
        }

        /// <summary>
        /// Unlike the FNS handler, OtherNotCritical warnings are also accepted here.
        /// </summary>
        private bool IsSuitableWarning(AddDocumentWarningException warningException)
        {
            return warningException.WarningType == AddDocumentWarningType.InvalidOrganization ||
                   warningException.WarningType == AddDocumentWarningType.OtherNotCritical;
        }

        private readonly IPfrOrganizationRetriever pfrOrganizationRetriever;
    }
}
