// TelnoVik.LIT.KELite.Core.Service.Organizations.Saving: an organization the reporting service has for an account, read
// from it and kept among the account's organizations.
using System;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.KELite.Core.Service.Organizations.Saving
{
    public interface IOrganizationSavingService
    {
        /// <summary>The organization with the service's id; false when the service has none for the account.</summary>
        bool TryGetAndSaveOrganization(IAccount account, Guid organizationId);

        /// <summary>The organizations with the INN and KPP; false when the service has none for the account.</summary>
        bool TryGetAndSaveOrganization(IAccount account, InnKpp innKpp);
    }
}
