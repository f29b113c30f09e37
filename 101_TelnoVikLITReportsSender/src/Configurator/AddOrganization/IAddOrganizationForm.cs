/*
 * Form that carries a CreateOrganizationCommandResult and is filled with an optional account and
 * the full account list.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Tools;

using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;

namespace TelnoVik.LIT.ReportsSender.Configurator.AddOrganization
{
    public interface IAddOrganizationForm : IWithCommandForm<CreateOrganizationCommandResult>
    {
        /// <summary>
        /// The optional name, InnKpp and caller match the optional arguments of AddOrganization and
        /// default to null.
        /// </summary>
        void Init([CanBeNull] AccountPresentation account, [NotNull] IList<AccountPresentation> allAccounts, string organizationName = null, InnKpp innKpp = null, string caller = null);
    }
}
