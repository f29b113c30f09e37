/*
 * Resolves the organization a link refers to. It gets the id through the information extractor and
 * searches the FNS organizations of every given account for it.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    using System;
    using System.Linq;
    using KELite.Core.Data;
    using KELite.Core.Data.Subjects;
    using ReportsSender.Gui.CommandListBox;

    public class CommandLinkOrganizationExtractor : ICommandLinkOrganizationExtractor
    {
        private readonly ICommandLinkDataInformationExtractor commandLinkDataInformationExtractor;

        public CommandLinkOrganizationExtractor([NotNull] ICommandLinkDataInformationExtractor commandLinkDataInformationExtractor)
        {
            this.commandLinkDataInformationExtractor = commandLinkDataInformationExtractor ?? throw new ArgumentNullException(nameof(commandLinkDataInformationExtractor));
        }

        public IOrganization GetOrganization(CommandLinkData commandLinkData, IAccount[] allAccounts)
        {
            if (commandLinkData == null)
            {
                throw new ArgumentNullException(nameof(commandLinkData));
            }

            if (allAccounts == null)
            {
                throw new ArgumentNullException(nameof(allAccounts));
            }

            var organizationId = commandLinkDataInformationExtractor.GetOrganizationIdFrom(commandLinkData);
            // Accounts are searched in array order and the first match wins. If the same id
            // appears under two accounts, the earlier account's organization is returned.
            var organization = allAccounts.SelectMany(x => x.FnsOrganizations)
                .FirstOrDefault(x => x.OrganizationId == organizationId);
            // A missing organization is reported by an ApplicationException carrying the id. An id
            // that cannot be parsed has already thrown inside GetOrganizationIdFrom.
            if (organization == null)
            {
                throw new ApplicationException($"Организация с id='{organizationId}' не найдена");
            }

            return organization;
        }
    }
}
