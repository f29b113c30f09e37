/*
 * Builds an action link for an FNS-type warning. Only the missing-organization warning gets a
 * link, and the organization key taken from the exception is passed to the link factory.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder.CommandLinkDataGenerators
{
    using System;
    using KELite.Core.Service;
    using KELite.Core.Tool.AddDocumentWrapping;
    using ReportsSender.Gui.CommandListBox;

    public class FnsCommandLinkDataGenerator : IFnsCommandLinkDataGenerator
    {
        private readonly ICommandLinkDataFactory commandLinkDataFactory;

        public FnsCommandLinkDataGenerator([NotNull] ICommandLinkDataFactory commandLinkDataFactory)
        {
            this.commandLinkDataFactory = commandLinkDataFactory ?? throw new ArgumentNullException(nameof(commandLinkDataFactory));
        }

        public CommandLinkData GenerateFor(AddDocumentWarningException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }

            // Any other warning type gives no link.
            if (exception.WarningType != AddDocumentWarningType.OrganizationIsMissing)
            {
                return null;
            }

            // The registration number is passed as null, so the link has a null RegNumber entry.
            // OrganizationMissingHandler then uses the single-argument presentation overload.
            var innKpp = exception.FindParam<string>(AdditionExceptionParams.OrganizationKey);
            return commandLinkDataFactory.CreateOrganizationMissingLinkData(innKpp, null);
        }
    }
}
