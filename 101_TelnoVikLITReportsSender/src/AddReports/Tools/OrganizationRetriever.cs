/*
 * Fetches and saves an organization by its InnKpp for every known account, at most once per InnKpp
 * for each instance. The organizationRequests set remembers each key already requested. A repeated
 * request returns false without calling the saving service, even if the first request succeeded.
 */
using System;
using TelnoVik.LIT.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.Organizations.Saving;
using TelnoVik.LIT.KELite.Tools;
using System.Collections.Generic;

namespace TelnoVik.LIT.ReportsSender.AddReports.Tools
{
    public class OrganizationRetriever : IOrganizationRetriever
    {
        public OrganizationRetriever([NotNull] IOrganizationSavingService organizationSavingService, [NotNull] IAccount[] allAccounts)
        {
            if (organizationSavingService == null)
                throw new ArgumentNullException("organizationSavingService");
            if (allAccounts == null)
                throw new ArgumentNullException("allAccounts");
            this.organizationSavingService = organizationSavingService;
            this.allAccounts = allAccounts;
        }

        public bool RetrieveOrganization(InnKpp innKpp)
        {
            if (innKpp == null)
                throw new ArgumentNullException("innKpp");
            // Duplicates are detected with the HashSet equality for InnKpp, so the result depends
            // on how InnKpp defines equality.
            if (organizationRequests.Contains(innKpp))
                return false;
            // The key is recorded before any account is queried. A request that saves nothing, or
            // one where the service throws, is still never retried by this instance.
            organizationRequests.Add(innKpp);
            var savedOrganizationForAnyAccount = false;
            // The loop does not stop at the first success, so every account gets a save attempt.
            // For example, with three accounts where only the second succeeds, all three are
            // called and the result is true. An empty account array gives false.
            foreach (var account in allAccounts)
            {
                if (organizationSavingService.TryGetAndSaveOrganization(account, innKpp))
                    savedOrganizationForAnyAccount = true;
            }
            return savedOrganizationForAnyAccount;
        }

        private readonly IOrganizationSavingService organizationSavingService;
        private readonly IAccount[] allAccounts;
        private readonly HashSet<InnKpp> organizationRequests = new HashSet<InnKpp>();
    }
}
