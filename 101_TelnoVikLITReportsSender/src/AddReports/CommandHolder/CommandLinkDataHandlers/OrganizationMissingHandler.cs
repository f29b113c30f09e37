/*
 * Handles the missing-organization action link: it creates the organization through the add
 * dialog, saves it, sends an organization-added metric and then opens the edit dialog for it.
 * Handle runs these in a fixed chain, CreateOrganization (AddOrganization then SaveOrganization)
 * followed by EditOrganization, and returns false at the first step that yields nothing. The same
 * eventId is passed to the add dialog, the metric and the edit dialog. The link's INN/KPP and
 * registration number are read through the injected extractor.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder.CommandLinkDataHandlers
{
    using System;
    using ReportsSender.Configurator.AddOrganization;
    using ReportsSender.Configurator.EditOrganization;
    using ReportsSender.Configurator.ShowAccounts;
    using ReportsSender.Gui.CommandListBox;

    public class OrganizationMissingHandler : IOrganizationMissingHandler
    {
        private readonly IAddOrganizationController addOrganizationController;
        private readonly IEditOrganizationController editOrganizationController;
        private readonly KELite.Core.Service.Organizations.Saving.IOrganizationSavingService organizationSavingService;
        private readonly IOrganizationPresentationFactory organizationPresentationFactory;
        private readonly ICommandLinkDataInformationExtractor commandLinkDataInformationExtractor;
        private readonly IAddDcCommandOrganizationNameExtractor addDcCommandOrganizationNameExtractor;
        private readonly KELite.Core.Metrics.Organizations.IOrganizationMetricsSender organizationMetricsSender;

        public OrganizationMissingHandler(
            [NotNull] IAddOrganizationController addOrganizationController,
            [NotNull] IEditOrganizationController editOrganizationController,
            [NotNull] KELite.Core.Service.Organizations.Saving.IOrganizationSavingService organizationSavingService,
            [NotNull] IOrganizationPresentationFactory organizationPresentationFactory,
            [NotNull] ICommandLinkDataInformationExtractor commandLinkDataInformationExtractor,
            [NotNull] IAddDcCommandOrganizationNameExtractor addDcCommandOrganizationNameExtractor,
            [NotNull] KELite.Core.Metrics.Organizations.IOrganizationMetricsSender organizationMetricsSender)
        {
            this.addOrganizationController = addOrganizationController ?? throw new ArgumentNullException(nameof(addOrganizationController));
            this.editOrganizationController = editOrganizationController ?? throw new ArgumentNullException(nameof(editOrganizationController));
            this.organizationSavingService = organizationSavingService ?? throw new ArgumentNullException(nameof(organizationSavingService));
            this.organizationPresentationFactory = organizationPresentationFactory ?? throw new ArgumentNullException(nameof(organizationPresentationFactory));
            this.commandLinkDataInformationExtractor = commandLinkDataInformationExtractor ?? throw new ArgumentNullException(nameof(commandLinkDataInformationExtractor));
            this.addDcCommandOrganizationNameExtractor = addDcCommandOrganizationNameExtractor ?? throw new ArgumentNullException(nameof(addDcCommandOrganizationNameExtractor));
            this.organizationMetricsSender = organizationMetricsSender ?? throw new ArgumentNullException(nameof(organizationMetricsSender));
        }

        public bool Handle(CommandLinkData commandLinkData, IAddDCCommand addDcCommand, KELite.Core.Data.IAccount[] allAccounts, Guid eventId)
        {
            if (commandLinkData == null)
            {
                throw new ArgumentNullException(nameof(commandLinkData));
            }

            if (addDcCommand == null)
            {
                throw new ArgumentNullException(nameof(addDcCommand));
            }

            if (allAccounts == null)
            {
                throw new ArgumentNullException(nameof(allAccounts));
            }

            // Links with any other tag are not handled here, which is signalled by false.
            if (commandLinkData.Tag != AddDocumentLinkDataAction.OrganizationMissing)
            {
                return false;
            }

            // A null result covers every failed step: no INN/KPP in the link, no result from the
            // add dialog, an organization that was not created, or a failed save.
            var addResult = CreateOrganization(commandLinkData, addDcCommand, allAccounts, eventId);
            if (addResult == null)
            {
                return false;
            }

            // Editing happens only after a successful save, and once it runs Handle reports true.
            return EditOrganization(addResult, commandLinkData, eventId);
        }

        private CreateOrganizationCommandResult CreateOrganization(CommandLinkData commandLinkData, IAddDCCommand addDcCommand, KELite.Core.Data.IAccount[] allAccounts, Guid eventId)
        {
            var addResult = AddOrganization(commandLinkData, addDcCommand, allAccounts, eventId);
            // IsCreated being false is treated the same as a missing result.
            if (addResult == null || !addResult.IsCreated)
            {
                return null;
            }

            // The save goes through the account on the new organization's presentation, using the
            // id the add step returned.
            if (!SaveOrganization(addResult))
            {
                return null;
            }

            return addResult;
        }

        private CreateOrganizationCommandResult AddOrganization(CommandLinkData commandLinkData, IAddDCCommand addDcCommand, KELite.Core.Data.IAccount[] allAccounts, Guid eventId)
        {
            var innKpp = commandLinkDataInformationExtractor.FindInnKppIn(commandLinkData);
            // Without an INN/KPP parameter in the link, the add dialog is not shown and nothing is
            // created.
            if (innKpp == null)
            {
                return null;
            }

            // The organization name is taken from the add command for this INN/KPP and handed to
            // the add dialog together with it.
            string name = addDcCommandOrganizationNameExtractor.Extract(addDcCommand, innKpp);
            // All accounts are converted with ToPresentations before being handed to the
            // controller, and the fixed "add-report" string is passed with them.
            return addOrganizationController.AddOrganization(null, null, allAccounts.ToPresentations(), eventId, name, innKpp, "add-report");
        }

        private bool SaveOrganization(CreateOrganizationCommandResult addResult)
        {
            var account = addResult.OrganizationPresentation.Account;
            return organizationSavingService.TryGetAndSaveOrganization(account, addResult.OrganizationId);
        }

        private bool EditOrganization(CreateOrganizationCommandResult addResult, CommandLinkData commandLinkData, Guid eventId)
        {
            var organization = GetFnsOrganization(addResult, eventId);
            var organizationPresentation = CreateUpdatedPresentation(organization, commandLinkData);
            // The outcome of the edit dialog is not inspected, so Handle returns true once the
            // dialog has been shown.
            editOrganizationController.ShowOrganizationDialog(null, organizationPresentation, eventId);
            return true;
        }

        private KELite.Core.Data.Subjects.IOrganization GetFnsOrganization(CreateOrganizationCommandResult addResult, Guid eventId)
        {
            // The organization is looked up among the FNS organizations of the account on the add
            // result, by the id the add step returned.
            var result = addResult.OrganizationPresentation.Account.FnsOrganizations.Get(addResult.OrganizationId);
            // The metric is sent during the edit step, so it is submitted only after the
            // organization has been both created and saved.
            organizationMetricsSender.SubmitOrganizationAddedEvent(result, eventId);
            return result;
        }

        private IOrganizationPresentation CreateUpdatedPresentation(KELite.Core.Data.Subjects.IOrganization organization, CommandLinkData commandLinkData)
        {
            var regNumber = commandLinkDataInformationExtractor.FindRegNumberIn(commandLinkData);
            // With a registration number in the link, which the Pfr generator supplies, the
            // presentation is created with it. Otherwise the single-argument factory overload is
            // used.
            return regNumber == null ? organizationPresentationFactory.Create(organization) : organizationPresentationFactory.Create(organization, regNumber);
        }
    }
}
