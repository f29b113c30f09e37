// TelnoVik.LIT.KELite.Core.Utility: the pension fund offices the program knows, read in a session container of their own.
using System;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;

namespace TelnoVik.LIT.KELite.Core.Utility
{
    public interface IPFRSubjectUtility
    {
        PFRInspection[] GetPFRInspections();
        /// <summary>The office of the organization (by its UPFR code); null for none or no organization.</summary>
        PFRInspection FindPFRInspection(IPFROrganization pfrOrganization);
    }

    public class PFRSubjectUtility : IPFRSubjectUtility
    {
        private readonly ISessionContainerFactory sessionContainerFactory;

        public PFRSubjectUtility(ISessionContainerFactory sessionContainerFactory)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
        }

        public PFRInspection[] GetPFRInspections()
        {
            using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
                return sessionContainer.Get<INHibernateService>().GetAll<PFRInspection>().OrderBy(inspection => inspection.UpfrCode, StringComparer.Ordinal).ToArray();
        }

        public PFRInspection FindPFRInspection(IPFROrganization pfrOrganization)
        {
            if (string.IsNullOrEmpty(pfrOrganization?.UpfrCode))
                return null;
            return GetPFRInspections().FirstOrDefault(inspection => string.Equals(inspection.UpfrCode, pfrOrganization.UpfrCode, StringComparison.OrdinalIgnoreCase));
        }
    }
}
