/*
 * Holds what the organization edit form shows and returns: the organization, its MRI code, the
 * head organization's INN/KPP, the sorted PFR inspection list with the selected entry, and the
 * warrant state. One constructor builds it from stored data (inspection entities and an optional
 * warrant record), the other from values already in presentation form. Both share
 * InitOrgProperties and differ only in how the warrant state is derived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Extensions;
using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;

namespace TelnoVik.LIT.ReportsSender.Configurator.EditOrganization
{
    public class EditOrganizationModel : IEditOrganizationModel
    {
        public EditOrganizationModel(IOrganizationPresentation organization, string mriCode, IEnumerable<PFRInspection> pfrInspections, [CanBeNull] WarrantDBCacheItem warrant, Uri warrantUri)
        {
            // Each inspection's SubjectId becomes the code, and the list is ordered by that code
            // in ascending order.
            var upfrList = pfrInspections.Select(pfrInsp => new PfrInspectionPresentation(pfrInsp.SubjectId, pfrInsp.Title))
                                     .OrderBy(pfrInsp => pfrInsp.Code)
                                     .ToList();

            InitOrgProperties(organization, mriCode, upfrList);

            // No stored warrant record gives state Server with no content; otherwise the stored
            // flag picks Yes or No, e.g. a record with NeedWarrantFlag false gives No together
            // with its stored content.
            WarrantInfo = warrant == null
                              ? new WarrantInfo(null, NeedWarrantState.Server, warrantUri)
                              : new WarrantInfo(warrant.WarrantContent, warrant.NeedWarrantFlag ? NeedWarrantState.Yes : NeedWarrantState.No, warrantUri);
        }

        public EditOrganizationModel(IOrganizationPresentation organization, string mriCode, IList<PfrInspectionPresentation> upfrList, NeedWarrantState needWarrantState, [CanBeNull] byte[] warrantContent, Uri warrantUri)
        {
            InitOrgProperties(organization, mriCode, upfrList);
            WarrantInfo = new WarrantInfo(warrantContent, needWarrantState, warrantUri);
        }

        private void InitOrgProperties(IOrganizationPresentation organization, string mriCode, IList<PfrInspectionPresentation> upfrList)
        {
            Organization = organization;
            MriCode = mriCode;
            HeadOrgInnKpp = organization.Account.GetHeadOrganization().GetInnKpp();
            UpfrList = upfrList;
            OrganizationPfrInfo pfrInfo = organization.PfrInfo;
            // Upfr stays null when there is no PFR info or no listed code matches; the match
            // ignores case, so a stored code in other letter case still selects its entry.
            if(pfrInfo != null)
                Upfr = upfrList.FirstOrDefault(u => u.Code.EqualsIgnoreCase(pfrInfo.UpfrCode));
        }

        public InnKpp HeadOrgInnKpp { get; private set; }
        public string MriCode { get; private set; }
        public IOrganizationPresentation Organization { get; private set; }
        public WarrantInfo WarrantInfo { get; private set; }
        public IList<PfrInspectionPresentation> UpfrList { get; private set; }
        public PfrInspectionPresentation Upfr { get; private set; }
    }
}
