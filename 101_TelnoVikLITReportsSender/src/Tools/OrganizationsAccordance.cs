/*
 * Pairs each FNS organization of an account with its PFR counterpart. GetOrganizationsJoined
 * indexes the account's PFR organizations by organization id and by INN/KPP. For every FNS
 * organization, in the order GetAll returns them, FindPfrOrg then looks up a match. OrgsPair
 * exposes each result through named accessors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Extensions;

namespace TelnoVik.LIT.ReportsSender.Tools
{
    public static class OrganizationsAccordance
    {
        public static IList<OrgsPair> GetOrganizationsJoined(IAccount account)
        {
            IPFROrganization[] pfrOrgs = account.PfrOrganizations.GetAll();
            var guidsToPfrOrgs = pfrOrgs.ToDictionarySafely(prfOrg => prfOrg.OrganizationId);
            var innKppsToPfrOrgs = pfrOrgs.ToDictionarySafely(pfrOrg => new InnKpp(pfrOrg.Inn, pfrOrg.Kpp));
            return account.FnsOrganizations.GetAll().Select(org => new OrgsPair(org, FindPfrOrg(guidsToPfrOrgs, innKppsToPfrOrgs, org))).ToList();
        }

        private static IPFROrganization FindPfrOrg(IDictionary<Guid, IPFROrganization> guidsToPfrOrgs, IDictionary<InnKpp, IPFROrganization> innKppsToPfrOrgs, IOrganization org)
        {
            IPFROrganization result;
            // A match by id wins. TryGetValue leaves null on a miss, which triggers the INN/KPP
            // lookup. If that also misses, the pair holds a null PFR organization.
            guidsToPfrOrgs.TryGetValue(org.OrganizationId, out result);
            if (result == null)
                innKppsToPfrOrgs.TryGetValue(org.GetInnKpp(), out result);
            return result;
        }
    }

    public class OrgsPair : KELiteTuple<IOrganization, IPFROrganization>
    {
        #region Constructors
        public OrgsPair(IOrganization org, IPFROrganization pfrOrg) : base(org, pfrOrg)
        {
        }
        #endregion // Constructors

        #region Properties
        public IOrganization Org
        {
            get { return this.Item1; }
        }

        public IPFROrganization PfrOrg
        {
            get { return this.Item2; }
        }
        #endregion // Properties
    }
}
