/*
 * Creates address book controllers for an organization. Each controller gets the shared view
 * factory and contact utility, a search controller built for that organization, and a deprecated
 * contact list taken from the base class. That list holds every PFR inspection except the one
 * matched to the organization. The base constructor checks pfrSubjectUtility for null. The other
 * three arguments are stored unchecked and only reach AddressBookController's null checks when
 * Create runs.
 */
using System;

using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Utility;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public class AddressBookControllerFactory : ContactsControllerFactoryBase, IAddressBookControllerFactory
    {
        public AddressBookControllerFactory([NotNull] IPFRSubjectUtility pfrSubjectUtility,
                                            [NotNull] IAddressBookViewFactory addressBookViewFactory,
                                            [NotNull] ILetterContactUtility letterContactUtility,
                                            [NotNull] ISearchContactsControllerFactory searchContactsControllerFactory)
            : base(pfrSubjectUtility)
        {
            this.addressBookViewFactory = addressBookViewFactory;
            this.letterContactUtility = letterContactUtility;
            this.searchContactsControllerFactory = searchContactsControllerFactory;
        }

        /// <summary>
        /// A new search controller and a new deprecated list are built on every call, so they
        /// reflect the utility's data at that moment.
        /// </summary>
        public IAddressBookController Create(IOrganization organization)
        {
            if(organization == null)
                throw new ArgumentNullException("organization");
            return new AddressBookController(addressBookViewFactory,
                                             letterContactUtility,
                                             searchContactsControllerFactory.Create(organization),
                                             GetDeprecatedContacts(organization));
        }

        private readonly IAddressBookViewFactory addressBookViewFactory;
        private readonly ILetterContactUtility letterContactUtility;
        private readonly ISearchContactsControllerFactory searchContactsControllerFactory;
    }
}
