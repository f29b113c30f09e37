/*
 * Supplies data for the organization editor: a cached warrant looked up by organization id, and
 * the list of PFR inspections.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;

using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;

namespace TelnoVik.LIT.ReportsSender.Configurator.EditOrganization
{
    public interface IEditOrganizationDataProvider
    {
        /// <summary>
        /// May return null; callers must check the result before use.
        /// </summary>
        [CanBeNull]
        WarrantDBCacheItem FindWarrant(System.Guid orgId);

        IList<PFRInspection> GetPfrInspections();
    }
}
