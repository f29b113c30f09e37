/*
 * Immutable description of one selectable account: portal, abonent and user identifiers, an
 * optional group name, and the main organisation's id, name and InnKpp, all fixed in the
 * constructor.
 */
using System;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Configurator.AccountSelection
{
    public sealed class AccountSelectionPresentation
    {
        /// <summary>
        /// Only mainOrgName and mainOrgInnKpp are null-checked; groupName may be null, and the Guid
        /// arguments are value types, so Guid.Empty is accepted without complaint.
        /// </summary>
        public AccountSelectionPresentation(Guid portalId, Guid abonentId, Guid userId, [CanBeNull] string groupName, Guid mainOrgId, [NotNull] string mainOrgName, [NotNull] InnKpp mainOrgInnKpp)
        {
            PortalId = portalId;
            AbonentId = abonentId;
            UserId = userId;
            GroupName = groupName;
            MainOrgId = mainOrgId;
            MainOrgName = mainOrgName ?? throw new ArgumentNullException(nameof(mainOrgName));
            MainOrgInnKpp = mainOrgInnKpp ?? throw new ArgumentNullException(nameof(mainOrgInnKpp));
        }

        public Guid PortalId { get; }
        public Guid AbonentId { get; }
        public Guid UserId { get; }
        public string GroupName { get; }
        public Guid MainOrgId { get; }
        public string MainOrgName { get; }
        public InnKpp MainOrgInnKpp { get; }
    }
}
