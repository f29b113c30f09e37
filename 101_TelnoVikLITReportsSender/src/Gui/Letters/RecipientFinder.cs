/*
 * Finds the PFR inspection for an organization's suitable PFR organization. It returns the
 * inspection as an enabled LetterContact, or null when no inspection matches. The constructor
 * stores its utility without a null check; Find rejects a null organization.
 */
using System;

using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Utility;

using KE.API.Contacts.Model;

namespace TelnoVik.LIT.ReportsSender.Gui.Letters
{
    public class RecipientFinder : IRecipientFinder
    {
        public RecipientFinder([NotNull] IPFRSubjectUtility pfrSubjectUtility)
        {
            this.pfrSubjectUtility = pfrSubjectUtility;
        }

        public LetterContact Find(IOrganization organization)
        {
            if(organization == null)
                throw new ArgumentNullException("organization");
            var pfrOrganization = organization.FindSuitablePfrOrganization();
            var pfrInspection = pfrSubjectUtility.FindPFRInspection(pfrOrganization);
            return pfrInspection == null
                       ? null
                       : new LetterContact(pfrInspection.SubjectId, pfrInspection.Title, ContactCapability.Enabled);
        }

        private readonly IPFRSubjectUtility pfrSubjectUtility;
    }
}
