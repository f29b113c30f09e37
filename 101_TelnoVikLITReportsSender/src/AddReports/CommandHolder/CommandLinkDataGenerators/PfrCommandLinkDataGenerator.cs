/*
 * Builds an action link for a Pfr-type warning and covers two warning types. For a missing
 * organization, the INN/KPP and registration number from the exception go into the link. For a
 * wrong registration number, the organization identifier does.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder.CommandLinkDataGenerators
{
    using System;
    using KELite.Core.Service;
    using KELite.Core.Tool.AddDocumentWrapping;
    using ReportsSender.Gui.CommandListBox;

    public class PfrCommandLinkDataGenerator : IPfrCommandLinkDataGenerator
    {
        private readonly ICommandLinkDataFactory commandLinkDataFactory;

        public PfrCommandLinkDataGenerator([NotNull] ICommandLinkDataFactory commandLinkDataFactory)
        {
            this.commandLinkDataFactory = commandLinkDataFactory ?? throw new ArgumentNullException(nameof(commandLinkDataFactory));
        }

        public CommandLinkData GenerateFor(AddDocumentWarningException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }

            switch (exception.WarningType)
            {
                case AddDocumentWarningType.OrganizationIsMissing:
                {
                    // Both parameters are read as strings and passed on as found, and the factory
                    // stores them without checks.
                    var innKpp = exception.FindParam<string>(AdditionExceptionParams.OrganizationInnKpp);
                    var regNumber = exception.FindParam<string>(AdditionExceptionParams.OrganizationRegNumber);
                    return commandLinkDataFactory.CreateOrganizationMissingLinkData(innKpp, regNumber);
                }

                case AddDocumentWarningType.WrongOrganizationRegNumber:
                {
                    var organizationIdString = exception.FindParam<string>(AdditionExceptionParams.OrganizationId);
                    // An identifier string that does not parse as a Guid, including a null one,
                    // gives no link rather than an exception.
                    if (!Guid.TryParse(organizationIdString, out var organizationId))
                    {
                        return null;
                    }

                    return commandLinkDataFactory.CreateWrongRegNumberLinkData(organizationId);
                }
            }

            // Any other warning type gives no link.
            return null;
        }
    }
}
