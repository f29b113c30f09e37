/*
 * Contract for adding an organization: AddOrganization takes an optional parent window and
 * account, the full account list and an event id, and CreateOrganization runs against a form
 * holding a CreateOrganizationCommandResult.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Tools;

using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;

namespace TelnoVik.LIT.ReportsSender.Configurator.AddOrganization
{
    public interface IAddOrganizationController
    {
        /// <summary>
        /// organizationName, innKpp and caller default to null, so callers may pass only the first
        /// four arguments; the result may be null.
        /// </summary>
        [CanBeNull]
        CreateOrganizationCommandResult AddOrganization([CanBeNull] IWin32Window parentForm, [CanBeNull] AccountPresentation account, [NotNull] IList<AccountPresentation> allAccounts, Guid eventId, string organizationName = null, InnKpp innKpp = null, string caller = null);

        void CreateOrganization(IWithCommandForm<CreateOrganizationCommandResult> form, [NotNull] IOrganizationPresentation addOrganizationModel, string caller);
    }
}
