/*
 * Contract for editing an organization: showing its dialog with an event id, saving a before and
 * after model pair, and editing an account.
 */
using System;
using System.Windows.Forms;

using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;

namespace TelnoVik.LIT.ReportsSender.Configurator.EditOrganization
{
    public interface IEditOrganizationController
    {
        DialogResult ShowOrganizationDialog([CanBeNull] IWin32Window parentForm, IOrganizationPresentation organizationPresentation, Guid eventId);
        /// <summary>
        /// Takes the same before and after model pair that IUpdateOrganizationCommandFactory.Create
        /// accepts.
        /// </summary>
        void SaveOrganization(IEditOrganizationModel organizationModelBefore, IEditOrganizationModel organizationModelAfter);
        void EditAccount(IWin32Window form, AccountPresentation accountBefore);
    }
}
