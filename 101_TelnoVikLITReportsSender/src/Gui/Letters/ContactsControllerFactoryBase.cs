/*
 * Base for controller factories that need PFR inspection contacts. It turns inspections into
 * enabled LetterContacts built from SubjectId and Title. GetAdditionalContacts returns the single
 * inspection matched to an organization. GetDeprecatedContacts returns all other inspections.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Utility;

using KE.API.Contacts.Model;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public abstract class ContactsControllerFactoryBase
    {
        protected ContactsControllerFactoryBase([NotNull] IPFRSubjectUtility pfrSubjectUtility)
        {
            if(pfrSubjectUtility == null)
                throw new ArgumentNullException("pfrSubjectUtility");
            this.pfrSubjectUtility = pfrSubjectUtility;
        }

        /// <summary>
        /// Returns a list with one contact if an inspection matches the organization's PFR
        /// organization, or an empty list otherwise.
        /// </summary>
        protected IList<LetterContact> GetAdditionalContacts(IOrganization organization)
        {
            var pfrOrganization = organization.FindSuitablePfrOrganization();
            var pfrInspection = pfrSubjectUtility.FindPFRInspection(pfrOrganization);
            return pfrInspection == null
                       ? new List<LetterContact>()
                       : ConvertToContacts(new[] {pfrInspection});
        }

        /// <summary>
        /// Every inspection is converted, and then the organization's own inspection is removed.
        /// With three inspections, one of which matches, two remain; with no match, all three
        /// remain. The removal uses LetterContact's equality through Contains.
        /// </summary>
        protected LetterContact[] GetDeprecatedContacts(IOrganization organization)
        {
            var contacts = ConvertToContacts(pfrSubjectUtility.GetPFRInspections());
            var addititionalContacts = GetAdditionalContacts(organization);
            contacts.RemoveAll(addititionalContacts.Contains);
            return contacts.ToArray();
        }

        private List<LetterContact> ConvertToContacts(IEnumerable<PFRInspection> pfrInspections)
        {
            return pfrInspections.Select(pfrInspection => new LetterContact(pfrInspection.SubjectId, pfrInspection.Title, ContactCapability.Enabled)).ToList();
        }

        private readonly IPFRSubjectUtility pfrSubjectUtility;
    }
}
