/*
 * Handles the wrong-registration-number action link by finding the organization named in the link
 * among all accounts and opening the edit dialog for it. Unlike the missing-organization path,
 * nothing is created or saved here. The link's organization id is resolved by the injected
 * extractor, wrapped in a presentation and shown.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder.CommandLinkDataHandlers
{
    using System;
    using ReportsSender.Configurator.EditOrganization;
    using ReportsSender.Configurator.ShowAccounts;
    using ReportsSender.Gui.CommandListBox;

    public class WrongRegNumberHandler : IWrongRegNumberHandler
    {
        private readonly ICommandLinkOrganizationExtractor commandLinkOrganizationExtractor;
        private readonly IOrganizationPresentationFactory organizationPresentationFactory;
        private readonly IEditOrganizationController editOrganizationController;

        public WrongRegNumberHandler(
            [NotNull] IEditOrganizationController editOrganizationController,
            [NotNull] ICommandLinkOrganizationExtractor commandLinkOrganizationExtractor,
            [NotNull] IOrganizationPresentationFactory organizationPresentationFactory)
        {
            this.editOrganizationController = editOrganizationController ?? throw new ArgumentNullException(nameof(editOrganizationController));
            this.commandLinkOrganizationExtractor = commandLinkOrganizationExtractor ?? throw new ArgumentNullException(nameof(commandLinkOrganizationExtractor));
            this.organizationPresentationFactory = organizationPresentationFactory ?? throw new ArgumentNullException(nameof(organizationPresentationFactory));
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

            // Links with any other tag return false, so they are not handled here.
            if (commandLinkData.Tag != AddDocumentLinkDataAction.WrongRegistrationNumber)
            {
                return false;
            }

            // This throws ApplicationException, rather than returning false, when the id cannot be
            // parsed or when no FNS organization in any account has that id.
            var organization = commandLinkOrganizationExtractor.GetOrganization(commandLinkData, allAccounts);
            // Only the single-argument factory overload is used, so a registration number in the
            // link is not applied here.
            var organizationPresentation = organizationPresentationFactory.Create(organization);
            editOrganizationController.ShowOrganizationDialog(null, organizationPresentation, eventId);
            // True is returned once the dialog has been shown, whatever the user did in it.
            return true;
        }
    }
}
