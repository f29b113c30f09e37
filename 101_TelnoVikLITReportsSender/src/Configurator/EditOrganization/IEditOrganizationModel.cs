/*
 * Read-only view of an organization being edited: its presentation, head InnKpp, MriCode, warrant
 * info and PFR inspection values.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Configurator.EditOrganization
{
    public interface IEditOrganizationModel
    {
        ShowAccounts.IOrganizationPresentation Organization { get; }

        /// <summary>
        ///     ИНН КПП головной организации для обособленного подразделения
        /// </summary>
        InnKpp HeadOrgInnKpp { get; }

        string MriCode { get; }

        [NotNull]
        WarrantInfo WarrantInfo { get; }

        /// <summary>
        /// Upfr has the same PfrInspectionPresentation type as the items of UpfrList; unlike
        /// WarrantInfo, neither is marked never null.
        /// </summary>
        IList<PfrInspectionPresentation> UpfrList { get; }
        PfrInspectionPresentation Upfr { get; }
    }
}
