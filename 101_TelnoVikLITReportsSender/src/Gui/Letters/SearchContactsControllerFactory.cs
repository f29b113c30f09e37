/*
 * Creates a search-contacts controller for one organization. For each call it looks up the
 * organization's account and gets an API client for that account's server from the provider. The
 * base class supplies the organization's additional contacts. These are passed, together with the
 * shared view factory and error handler, to a new controller. The three dependencies kept here are
 * checked in the constructor.
 */
using System;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
using TelnoVik.LIT.KELite.Core.Utility;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public class SearchContactsControllerFactory : ContactsControllerFactoryBase, ISearchContactsControllerFactory
    {
        public SearchContactsControllerFactory(
            [NotNull] IPFRSubjectUtility pfrSubjectUtility,
            [NotNull] ISearchContactsViewFactory searchContactsViewFactory,
            [NotNull] IErrorHandler errorHandler,
            [NotNull] IKELiteApiClientWithoutAuthenticationProvider keLiteApiClientProvider)
            : base(pfrSubjectUtility)
        {
            this.searchContactsViewFactory = searchContactsViewFactory ?? throw new ArgumentNullException("searchContactsViewFactory");
            this.errorHandler = errorHandler ?? throw new ArgumentNullException("errorHandler");
            this.keLiteApiClientProvider = keLiteApiClientProvider ?? throw new ArgumentNullException("keLiteApiClientProvider");
        }

        public ISearchContactsController Create(IOrganization organization)
        {
            if (organization == null)
                throw new ArgumentNullException("organization");
            var currentAccount = organization?.GetAccount();
            // When the organization has no account, the provider receives a null server name.
            var keLiteApiClient = keLiteApiClientProvider.GetOrCreate(currentAccount?.ServerName);
            var additionalContacts = GetAdditionalContacts(organization);
            return new SearchContactsController(searchContactsViewFactory,
                                                    keLiteApiClient.V1.ControllingUnitsClient,
                                                    additionalContacts,
                                                    errorHandler
                );
        }

        private readonly ISearchContactsViewFactory searchContactsViewFactory;
        private readonly IErrorHandler errorHandler;
        private readonly IKELiteApiClientWithoutAuthenticationProvider keLiteApiClientProvider;
    }
}
