/*
 * Fetches the organization named in a warning's OrganizationInnKpp parameter for PFR reports. It
 * parses the parameter into INN and KPP and returns false when the parameter is missing, the parse
 * gives null, or the INN is null or whitespace. Otherwise it calls the shared retriever.
 */
using System;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Service;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.AddReports.Tools;

namespace TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers.Pfr
{
    public class PfrOrganizationRetriever : IPfrOrganizationRetriever
    {
        public PfrOrganizationRetriever([NotNull] IOrganizationRetriever organizationRetriever)
        {
            this.organizationRetriever = organizationRetriever ?? throw new ArgumentNullException(nameof(organizationRetriever));
        }

        public bool RetrieveOrganization(AddDocumentWarningException warningException)
        {
            if (warningException == null)
                throw new ArgumentNullException(nameof(warningException));

            var orgInnKpp = FindInnKppIn(warningException);
            if (!NeedRetrieveOrganization(orgInnKpp))
                return false;

            // The retriever's result is not used, so true means only that a fetch was asked for,
            // not that it succeeded.
            organizationRetriever.RetrieveOrganization(orgInnKpp);
            return true;
        }

        private bool NeedRetrieveOrganization(InnKpp orgInnKpp)
        {
            return orgInnKpp != null && !string.IsNullOrWhiteSpace(orgInnKpp.Inn);
        }

        private InnKpp FindInnKppIn(AddDocumentWarningException warningException)
        {
            var orgInnKpp = warningException.FindParam<string>(AdditionExceptionParams.OrganizationInnKpp);
            // A missing parameter gives null without parsing. ParseFrom's own null result is
            // caught by NeedRetrieveOrganization.
            return orgInnKpp == null ? null : InnKpp.ParseFrom(orgInnKpp);
        }

        private readonly IOrganizationRetriever organizationRetriever;
    }
}
