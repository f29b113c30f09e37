/*
 * Drives the configurator's accounts window and hands adding accounts and organizations, editing
 * and refreshing to the injected controllers. When no accounts exist, it starts the add-account
 * flow instead of showing the window. One form is created at construction and reused for every
 * call. A handler on the provider's Changed event re-initializes that form whenever
 * OnAccountsChanged fires. Adding an organization refreshes its account and then opens the
 * organization editor, and one generated id is passed to both metrics events and to the editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RoboContainer.Infection;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Metrics.Organizations;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.ReportsSender.Configurator.AddAccount;
using TelnoVik.LIT.ReportsSender.Configurator.AddOrganization;
using TelnoVik.LIT.ReportsSender.Configurator.EditOrganization;
using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts.ShowAccountsDialog;
using TelnoVik.LIT.ReportsSender.Tools;

namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts
{
	public class ShowAccountsController : IShowAccountsController
	{
		/// <summary>
		/// Container entry point; it supplies a factory that builds an AccountsForm bound to this
		/// controller.
		/// </summary>
		[ContainerConstructor]
		public ShowAccountsController(IAccountUtility accountUtility,
			IAccountsProvider accountsProvider,
			IAddAccountController addAccountController,
			IAddOrganizationController addOrganizationController,
			IEditOrganizationController editOrganizationController,
			[NotNull] IOrganizationMetricsSender organizationMetricsSender)
			: this(accountUtility, accountsProvider, addAccountController, addOrganizationController, editOrganizationController, organizationMetricsSender,
				c => new AccountsForm(c, organizationMetricsSender))
		{
		}

		public ShowAccountsController(IAccountUtility accountUtility,
			IAccountsProvider accountsProvider,
			IAddAccountController addAccountController,
			IAddOrganizationController addOrganizationController,
			IEditOrganizationController editOrganizationController,
			[NotNull] IOrganizationMetricsSender organizationMetricsSender, 
			Func<ShowAccountsController, IAccountsForm> createForm)
		{
			this.accountUtility = accountUtility;
			this.accountsProvider = accountsProvider;
			this.addAccountController = addAccountController;
			this.addOrganizationController = addOrganizationController;
			this.editOrganizationController = editOrganizationController;
			this.organizationMetricsSender = organizationMetricsSender ?? throw new ArgumentNullException(nameof(organizationMetricsSender));
			// createForm receives this controller before organizationPresentationFactory is
			// assigned on the next line, so the form must not call methods that use that factory
			// while it is being built.
			accountsForm = createForm(this);
			organizationPresentationFactory = new OrganizationPresentationFactory();
			// Every OnAccountsChanged call on the provider re-initializes this form with the list
			// and account the provider passes.
			this.accountsProvider.Changed += (list, account) => accountsForm.Init(list, account);
		}

		public void ShowAccounts(IWin32Window parentForm)
		{
			var accounts = accountsProvider.GetAccounts();

			// With no accounts, the window opens only if AddAccount ends with at least one
			// account.
			if (accounts.Count == 0)
			{
				AddAccount(parentForm);
				return;
			}

			ShowAccountsForm(parentForm, accounts);
		}

		public void RefreshAccountLocalSettings(AccountPresentation accountPresenation)
		{
			// The disabled flag is stored for the account id before the form's row is redrawn.
			accountUtility.Update(accountPresenation.Id, accountPresenation.Disabled);
			accountsForm.RefreshAccount(accountPresenation);
		}

		public void AddAccount(IWin32Window parentForm)
		{
			var accountCommandResult = addAccountController.AddAccount(parentForm);
			if (accountCommandResult == null)
				return; // Отмена

			var account = accountCommandResult.Account;
			var accounts = accountsProvider.GetAccounts();
			// If the list is still empty after adding, no window is shown.
			if (accounts.Count <= 0)
				return;

			ShowAccountsForm(parentForm, accounts, account.ToPresentation());
		}

		public void AddOrganization(IWin32Window parentForm, AccountPresentation selectedAccountPresentation)
		{
			// The same id goes to the click event, the add dialog, the added event and the editor.
			var orgId = Guid.NewGuid();
			organizationMetricsSender.SubmitClickAddNewOrgEvent(orgId);
			if (selectedAccountPresentation == null) throw new ArgumentNullException(nameof(selectedAccountPresentation));
			var accounts = accountsProvider.GetAccounts();
			var resultCommand = addOrganizationController.AddOrganization(parentForm, selectedAccountPresentation, accounts, orgId, null, null, "show-accounts");
			if (resultCommand == null)
				return; // Отмена
			var organization = resultCommand.OrganizationPresentation;
			var account = organization.Account;
			RefreshAccount(account.ToPresentation(), () =>
			{
				// The organization is looked up in the refreshed account by its GetInnKpp value.
				// The added event is sent only when it is found, but Create is called with the
				// result either way.
				var org = account.FindOrganization(organization.GetInnKpp());
				if (org != null)
				{
					organizationMetricsSender.SubmitOrganizationAddedEvent(org, orgId);
				}
				organization = organizationPresentationFactory.Create(org);
				accountsForm.SelectOrganization(organization.OrgInternalId);
				EditOrganization(organization, orgId);
			});
		}

		public void RefreshAccount(AccountPresentation account, Action dependedPostAction = null)
		{
			// The account is created or updated from its server name, certificate and MriCode,
			// with the accounts form as the owner window.
			var parameters = new CreateOrUpdateAccountParametersFromConfigurator(account.ServerName, account.Certificate, account.MriCode);
			addAccountController.CreateOrUpdateAccount(accountsForm, account, parameters, resultAccount =>
				{
					// The change is raised before the post action, so the form is reloaded before
					// AddOrganization's callback selects and edits the new organization.
					accountsProvider.OnAccountsChanged(account);
					dependedPostAction?.Invoke();
				});
		}

		public void EditOrganization(IOrganizationPresentation organization, Guid eventId)
		{
			// Any result other than Cancel counts as a change: the form is reloaded through the
			// provider, and the organization is selected again after the reload.
			if (editOrganizationController.ShowOrganizationDialog(accountsForm, organization, eventId) != DialogResult.Cancel)
			{
				accountsProvider.OnAccountsChanged(organization.Account.ToPresentation());
				accountsForm.SelectOrganization(organization.OrgInternalId);
			}
		}

		public void EditAccount(AccountPresentation accountBefore)
		{
			editOrganizationController.EditAccount(accountsForm, accountBefore);
		}

		public void RefreshAllAccounts()
		{
			// Only active accounts are refreshed.
			var command = new RefreshAccountsCommand(accountsProvider.GetActiveAccounts());
			accountsForm.RunLongCommand(command, (enabledInputControls, resultStatus, result) =>
			{
				OnResultReceived(accountsForm, resultStatus, result);
				if (resultStatus == ResultStatus.OK)
					accountsProvider.OnAccountsChanged(null);
			}, "Ошибка при обновлении списка организаций", null, true);
		}

		private void OnResultReceived(IAccountsForm form, ResultStatus resultStatus, AccountsResult result)
		{
			// The form is marked completed and given the result only for an OK status with a
			// non-null result. The cast below requires the form to also implement
			// IWithCommandForm<AccountsResult>, or it throws InvalidCastException.
			if (resultStatus == ResultStatus.OK && result != null)
			{
				form.ContinuousProcessControl.SetCompletedState("Список организаций обновлен");
				((IWithCommandForm<AccountsResult>)form).CommandResult = result;
			}
		}

		private void ShowAccountsForm([CanBeNull]IWin32Window parentForm, IList<AccountPresentation> accounts, [CanBeNull] AccountPresentation active = null)
		{
			accountsForm.Init(accounts, active);
			// When the dialog is already open, it is only brought to the front, because WinForms
			// throws if ShowDialog is called on a visible form.
			if (!accountsForm.Visible)
				accountsForm.ShowDialog(parentForm);
			else
				accountsForm.Activate();
		}

		private readonly IAccountsProvider accountsProvider;
		private readonly IAccountUtility    accountUtility;
		private readonly IAddAccountController    addAccountController;
		private readonly IAddOrganizationController    addOrganizationController;
		private readonly IEditOrganizationController    editOrganizationController;
		private readonly IOrganizationMetricsSender organizationMetricsSender;
		private readonly IAccountsForm    accountsForm;
		private readonly OrganizationPresentationFactory organizationPresentationFactory;
	}
}
