/*
 * Builds the edit-organization dialog model and shows the dialog, then either saves the edited
 * organization or refreshes the dialog after an account edit. The form is created lazily on first
 * use and then reused, so every entry point calls Init with a fresh model before the form is used.
 * The same GetModel path gathers the warrant, the PFR inspection list and the warrant editor URI
 * for both showing the dialog and refreshing it after an account edit. Saving goes through the
 * command factory, which returns null when nothing relevant changed.
 */
using System;
using System.Windows.Forms;

using JetBrains.Annotations;

using RoboContainer.Infection;

using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Metrics.Organizations;
using TelnoVik.LIT.KELite.Core.Service.ExternalServices;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.KELite.Tools.Browsers;
using TelnoVik.LIT.KELite.Tools.Warrant;
using TelnoVik.LIT.ReportsSender.Configurator.AddAccount;
using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;
using TelnoVik.LIT.ReportsSender.Tools;

namespace TelnoVik.LIT.ReportsSender.Configurator.EditOrganization
{
    public class EditOrganizationController : IEditOrganizationController
    {
        /// <summary>
        /// Container entry point that wraps the form's construction in a delegate for the other
        /// constructor. fssAvailability.Disabled is read inside that delegate, so it is evaluated
        /// when the form is first created, not when the controller is built.
        /// </summary>
        [ContainerConstructor]
        public EditOrganizationController(IAddAccountController addAccountController, 
                                          IEditOrganizationDataProvider editOrganizationDataProvider, 
                                          IUpdateOrganizationCommandFactory updateOrganizationCommandFactory, 
                                          IFssAvailability fssAvailability,
                                          IXslTransformer xslTransformer,
                                          IWarrantTypeDetector warrantTypeDetector, 
                                          [NotNull] IWarrantWebEditorUriProvider warrantWebEditorUriProvider,
                                          [NotNull] IBrowser browser, 
                                          [NotNull] IOrganizationMetricsSender organizationMetricsSender)
            : this(addAccountController, 
                   editOrganizationDataProvider, 
                   updateOrganizationCommandFactory, 
                   warrantWebEditorUriProvider, 
                   controller => new EditOrganizationForm(controller, fssAvailability.Disabled, warrantTypeDetector, xslTransformer, browser, organizationMetricsSender, warrantWebEditorUriProvider))
        {
        }

        /// <summary>
        /// Takes the form factory as a delegate, so the caller decides which form implementation is
        /// used.
        /// </summary>
        public EditOrganizationController(IAddAccountController addAccountController, 
                                          IEditOrganizationDataProvider editOrganizationDataProvider, 
                                          IUpdateOrganizationCommandFactory updateOrganizationCommandFactory, 
                                          [NotNull] IWarrantWebEditorUriProvider warrantWebEditorUriProvider,
                                          Func<IEditOrganizationController, IEditOrganizationForm> createForm)
        {
            this.addAccountController = addAccountController;
            this.editOrganizationDataProvider = editOrganizationDataProvider;
            this.updateOrganizationCommandFactory = updateOrganizationCommandFactory;
            // Only this dependency is null-checked here, so a missing URI provider fails at
            // construction rather than later inside GetModel.
            this.warrantWebEditorUriProvider = warrantWebEditorUriProvider ?? throw new ArgumentNullException(nameof(warrantWebEditorUriProvider));
            // Lazy delays building the form until first access and passes this controller to it,
            // so the form can call back into SaveOrganization and EditAccount.
            editOrganizationFormInternal = new Lazy<IEditOrganizationForm>(() => createForm(this));
        }

        /// <summary>
        /// The same form instance serves every call, so it is re-initialised with a new model and
        /// event id before being shown modally.
        /// </summary>
        public DialogResult ShowOrganizationDialog(IWin32Window parentForm, IOrganizationPresentation organizationPresentation, Guid eventId)
        {
            var organizationModel = GetModel(organizationPresentation);
            EditOrganizationForm.Init(organizationModel);
            EditOrganizationForm.EventId = eventId;
            return EditOrganizationForm.ShowDialog(parentForm);
        }

        public void SaveOrganization(IEditOrganizationModel organizationModelBefore, IEditOrganizationModel organizationModelAfter)
        {
            // The event id stored on the form when the dialog was opened is handed to the command,
            // so it must have been set by ShowOrganizationDialog first.
            var command = updateOrganizationCommandFactory.Create(organizationModelBefore, organizationModelAfter, EditOrganizationForm.EventId);
            // Null means the factory found no relevant difference between the two models, so the
            // dialog just closes and nothing is saved.
            if (command == null)
            {
                EditOrganizationForm.Close();
                return;
            }

            EditOrganizationForm.RunLongCommand(
                command,
                (state, status, org) =>
                    {
                        // CommandResult is set only on an OK status, so any other status leaves
                        // the earlier value in place.
                        if (status == ResultStatus.OK)
                            EditOrganizationForm.CommandResult = org;
                    },
                "Ошибка при сохранении организации",
                "Организация сохранена",
                true);
        }

        public void EditAccount(IWin32Window form, AccountPresentation accountBefore)
        {
            var accountChangeResult = addAccountController.EditAccount(form, accountBefore);
            // A null result means no account change, so the form keeps its current model.
            if (accountChangeResult != null)
            {
                // After the account changes, the model is rebuilt from the account's head
                // organization, so the form shows data derived from the updated account rather
                // than the presentation it was opened with.
                var organization = accountChangeResult.Account.GetHeadOrganization();
                var organizationPresentation = new OrganizationPresentationFactory().Create(organization);
                var organizationModel = GetModel(organizationPresentation);
                EditOrganizationForm.Init(organizationModel);
            }
        }

        /// <summary>
        /// Collects the warrant found by the organization's internal id, the PFR inspection list,
        /// the account's MRI code and the warrant editor URI for this account and organization into
        /// one model.
        /// </summary>
        private EditOrganizationModel GetModel(IOrganizationPresentation organizationPresentation)
        {
            var account = organizationPresentation.Account;
            var warrant = editOrganizationDataProvider.FindWarrant(organizationPresentation.OrgInternalId);
            var pfrInspections = editOrganizationDataProvider.GetPfrInspections();
            var warrantWebEditorUri = warrantWebEditorUriProvider.GetFor(account, organizationPresentation);
            return new EditOrganizationModel(organizationPresentation, account.MriCode, pfrInspections, warrant, warrantWebEditorUri);
        }

        /// <summary>
        /// Reading this property creates the form on first access through the Lazy.
        /// </summary>
        private IEditOrganizationForm EditOrganizationForm => editOrganizationFormInternal.Value;

        private readonly IAddAccountController addAccountController;
        private readonly IEditOrganizationDataProvider editOrganizationDataProvider;
        private readonly Lazy<IEditOrganizationForm> editOrganizationFormInternal;
        private readonly IUpdateOrganizationCommandFactory updateOrganizationCommandFactory;
        private readonly IWarrantWebEditorUriProvider warrantWebEditorUriProvider;
    }
}
