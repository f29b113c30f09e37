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

namespace TelnoVik.LIT.KELite.Core.Service.Organizations.Saving
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using Kontur.KELite.Api.Client;
    using Kontur.KELite.Api.Client.V1.Organizations.POCOs;
    using TelnoVik.LIT.KELite.Core.Service.Container;
    using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
    using TelnoVik.LIT.KELite.Core.Service.NH;

    /// <summary>
    /// The organizations are kept on the account object given (the one the caller shows), which the committed session
    /// container writes with them.
    /// </summary>
    public class OrganizationSavingService : IOrganizationSavingService
    {
        private readonly IKELiteApiClientFactory clientFactory;
        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly IOrganizationsUpdater organizationsUpdater;

        public OrganizationSavingService(IKELiteApiClientFactory clientFactory, ISessionContainerFactory sessionContainerFactory, IOrganizationsUpdater organizationsUpdater)
        {
            this.clientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
            this.organizationsUpdater = organizationsUpdater ?? throw new ArgumentNullException(nameof(organizationsUpdater));
        }

        public bool TryGetAndSaveOrganization(IAccount account, Guid organizationId)
        {
            OrganizationDto organization;
            try
            {
                organization = clientFactory.CreateFor(account).V1.OrganizationsClient.GetOrganization(account.GetAccountKey(), organizationId);
            }
            catch (KELiteApiException exception) when (exception.StatusCode == HttpStatusCode.NotFound)
            {
                return false;
            }
            return Save(account, organization == null ? new OrganizationDto[0] : new[] {organization});
        }

        public bool TryGetAndSaveOrganization(IAccount account, InnKpp innKpp)
        {
            if (innKpp == null) throw new ArgumentNullException(nameof(innKpp));
            var organizations = clientFactory.CreateFor(account).V1.OrganizationsClient.GetOrganizations(account.GetAccountKey(), innKpp.Inn, innKpp.Kpp);
            return Save(account, organizations?.ToArray() ?? new OrganizationDto[0]);
        }

        private bool Save(IAccount account, IList<OrganizationDto> organizations)
        {
            if (organizations.Count == 0)
                return false;
            var persisted = account as Account ?? throw new ArgumentException("Учетная запись не сохранена в базе", nameof(account));
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var nhibernateService = sessionContainer.Get<INHibernateService>();
                nhibernateService.SaveOrUpdate(persisted);
                organizationsUpdater.Update(nhibernateService, persisted, organizations, false);
            }
            return true;
        }
    }
}
