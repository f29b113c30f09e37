/*
 * Fetches the organization named in an addition warning's OrganizationKey parameter. It parses the
 * parameter into INN and KPP and returns false when the parameter is absent or the INN is empty.
 * Otherwise it returns the shared retriever's own result.
 */
using System;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Service;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.AddReports.Tools;

namespace TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers.Fns
{
    public class FnsOrganizationRetriever : IFnsOrganizationRetriever
    {
        public FnsOrganizationRetriever([NotNull] IOrganizationRetriever organizationRetriever)
        {
            this.organizationRetriever = organizationRetriever ?? throw new ArgumentNullException(nameof(organizationRetriever));
        }

        public bool RetrieveOrganization(AddDocumentWarningException warningException)
        {
            if (warningException == null)
                throw new ArgumentNullException(nameof(warningException));

            var orgInnKpp = FindOrganizationInnKppIn(warningException);
            if (orgInnKpp == null)
                return false;

            // The key string is parsed before the INN is checked, so a key that yields no INN
            // stops the fetch.
            var organizationKey = InnKpp.ParseFrom(orgInnKpp);
            if (string.IsNullOrEmpty(organizationKey.Inn))
                return false;

            // The result is passed through as is, so a failed fetch reaches the FNS warning
            // handler as false.
            return organizationRetriever.RetrieveOrganization(organizationKey);
        }

        private string FindOrganizationInnKppIn(AddDocumentWarningException warningException)
        {
            return warningException.FindParam<string>(AdditionExceptionParams.OrganizationKey);
        }

        private readonly IOrganizationRetriever organizationRetriever;
    }
}
