// TelnoVik.LIT.KELite.Core.Utility: the contacts letters go to, kept in the database with the user's address book mark.
using System;
using System.Collections.Generic;
using System.Linq;
using KE.API.Contacts.Model;
using NHibernate.Linq;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;

namespace TelnoVik.LIT.KELite.Core.Utility
{
    public interface ILetterContactUtility
    {
        /// <summary>The contacts the program keeps.</summary>
        LetterContact[] GetAll();
        /// <summary>The kept contact of the pension fund office, kept first when the program has none for it.</summary>
        LetterContact GetOrCreateContactFor(PFRInspection pfrInspection);
        /// <summary>Puts the contacts into the address book or takes them out of it, keeping those the program has not got yet.</summary>
        void SetAddressBookFlag(IEnumerable<LetterContact> contacts, bool inAddressBook);
    }

    public class LetterContactUtility : ILetterContactUtility
    {
        private readonly ISessionContainerFactory sessionContainerFactory;

        public LetterContactUtility(ISessionContainerFactory sessionContainerFactory)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
        }

        public LetterContact[] GetAll()
        {
            using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
                return sessionContainer.Get<INHibernateService>().GetAll<LetterContact>().OrderBy(contact => contact.Title, StringComparer.CurrentCultureIgnoreCase).ToArray();
        }

        public LetterContact GetOrCreateContactFor(PFRInspection pfrInspection)
        {
            if (pfrInspection == null) throw new ArgumentNullException(nameof(pfrInspection));
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
                return Attach(sessionContainer.Get<INHibernateService>(), new LetterContact(pfrInspection.SubjectId ?? pfrInspection.UpfrCode, pfrInspection.Title, ContactCapability.Enabled));
        }

        public void SetAddressBookFlag(IEnumerable<LetterContact> contacts, bool inAddressBook)
        {
            if (contacts == null) throw new ArgumentNullException(nameof(contacts));
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var nhibernateService = sessionContainer.Get<INHibernateService>();
                foreach (var contact in contacts)
                {
                    var kept = Attach(nhibernateService, contact);
                    kept.InAddressBook = inAddressBook;
                    contact.InAddressBook = inAddressBook;
                    nhibernateService.SaveOrUpdate(kept);
                }
            }
        }

        /// <summary>The session's contact of the same id, or the contact itself kept as a new one.</summary>
        internal static LetterContact Attach(INHibernateService nhibernateService, LetterContact contact)
        {
            var kept = nhibernateService.Session.Query<LetterContact>().FirstOrDefault(known => known.ContactId == contact.ContactId);
            if (kept != null)
                return kept;
            nhibernateService.SaveOrUpdate(contact);
            return contact;
        }
    }
}
