/*
 * Shows a modal dialog for adding an organization and creates the organization through a command.
 * The public constructor builds real form and command factories, and the internal constructor
 * accepts any factories, so both can be replaced. AddOrganization builds a form that holds this
 * controller, fills it and shows it modally. CreateOrganization, given such a form, builds the
 * command and runs it as a long operation. OnOrganizationCreated then refreshes the account and
 * stores the result on the form, and AddOrganization returns that result once the dialog closes.
 */
using System;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Service.KELiteApi;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;
using TelnoVik.LIT.ReportsSender.Tools;

using JetBrains.Annotations;

using TelnoVik.LIT.KELite.Core.Metrics.Organizations;

namespace TelnoVik.LIT.ReportsSender.Configurator.AddOrganization
{
    public class AddOrganizationController : IAddOrganizationController
    {
        public AddOrganizationController(
            IAccountUtility accountUtility,
            [NotNull] IOrganizationMetricsSender organizationMetricsSender,
            [NotNull] IKELiteApiClientFactory keLiteApiClientFactory)
            : this(
                accountUtility,
                (controller, eventId) => new AddOrganizationForm(
                    controller,
                    organizationMetricsSender,
                    eventId),
                (addOrganizationModel, caller) => new CreateOrganizationCommand(addOrganizationModel, keLiteApiClientFactory))
        {
        }

        internal AddOrganizationController(
            IAccountUtility accountUtility,
            Func<IAddOrganizationController, Guid, IAddOrganizationForm> createForm,
            Func<IOrganizationPresentation, string, ICommandWithResult<CreateOrganizationCommandResult>> createOrganizationCommand)
        {
            this.accountUtility = accountUtility;
            this.createForm = createForm;
            this.createOrganizationCommand = createOrganizationCommand;
        }

        public void CreateOrganization(IWithCommandForm<CreateOrganizationCommandResult> form, IOrganizationPresentation addOrganizationModel, string caller)
        {
            var command = createOrganizationCommand(addOrganizationModel, caller);
            // The completion callback drops its first argument and passes the same form, the
            // status and the result on to OnOrganizationCreated.
            form.RunLongCommand(command, (_, status, org) => OnOrganizationCreated(form, status, org), "Ошибка при добавлении организации");
        }

        public CreateOrganizationCommandResult AddOrganization(
            IWin32Window parentForm,
            AccountPresentation account,
            System.Collections.Generic.IList<AccountPresentation> allAccounts,
            Guid eventId,
            string organizationName = null,
            InnKpp innKpp = null,
            string caller = null)
        {
            var form = createForm(this, eventId);

            form.Init(account, allAccounts, organizationName, innKpp, caller);

            var dialogResult = form.ShowDialog(parentForm);

            // Closing with anything other than OK returns null, even if a result was already
            // stored on the form.
            return dialogResult == DialogResult.OK ? form.CommandResult : null;
        }

        private void OnOrganizationCreated(IWithCommandForm<CreateOrganizationCommandResult> form, ResultStatus resultStatus, CreateOrganizationCommandResult result)
        {
            // All three conditions must hold. A failed status, a null result or an organization
            // that was not created leaves the form's CommandResult unchanged.
            if (resultStatus == ResultStatus.OK && (result != null) && result.IsCreated)
            {
                var organizationPresentation = result.OrganizationPresentation;

                // Refreshes the account that owns the new organization, found through the
                // presentation's Account.
                accountUtility.Update(organizationPresentation.Account.Id, false);
                form.ContinuousProcessControl.SetCompletedState("Организация успешно добавлена");
                // This is the only place the controller sets CommandResult, and AddOrganization
                // reads it after the dialog closes with OK.
                form.CommandResult = result;
            }
        }

        private readonly IAccountUtility accountUtility;
        private readonly Func<IAddOrganizationController, Guid, IAddOrganizationForm> createForm;
        private readonly Func<IOrganizationPresentation, string, ICommandWithResult<CreateOrganizationCommandResult>> createOrganizationCommand;
    }
}
